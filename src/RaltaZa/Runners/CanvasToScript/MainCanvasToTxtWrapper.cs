using System.Configuration;
using RaltaZa.Helpers;

namespace RaltaZa.Runners.CanvasToScript
{
    /// <summary>
    /// Runs the MainCanvasToTxt converter (the appSetting MainCanvasToTxtPath names it) on a canvas file.
    /// </summary>
    public class MainCanvasToTxtWrapper : IMainCanvasToTxtWrapper
    {
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;

        public MainCanvasToTxtWrapper(IProcessRunnerHelper processRunnerHelper)
        {
            m_ProcessRunnerHelper = processRunnerHelper;
        }

        public void AnalyzeMainCanvas(string fileToHandle)
        {
            m_ProcessRunnerHelper.Run(ConfigurationManager.AppSettings["MainCanvasToTxtPath"], "\"" + fileToHandle + "\"");
        }
    }
}
