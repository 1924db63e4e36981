using System.IO;
using RaltaZa.Helpers;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Obfuscation
{
    /// <summary>
    /// Runs Dotfuscator's command line (the DotfuscatorPath setting) on the project, with the solution and binaries roots as
    /// project properties; the run must leave its map file.
    /// </summary>
    public class ObfuscationWrapper : IObfuscationWrapper
    {
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;

        public ObfuscationWrapper(IProcessRunnerHelper processRunnerHelper)
        {
            m_ProcessRunnerHelper = processRunnerHelper;
        }

        public void Obfuscate(string mapFile, string configFile, string solutionRoot, string binariesRoot)
        {
            if (File.Exists(mapFile))
                File.Delete(mapFile);
            var arguments = string.Format("/q \"/p:SolutionRoot={0},BinariesRoot={1}\" \"{2}\"", solutionRoot, binariesRoot, configFile);
            m_ProcessRunnerHelper.Run(RaltaZaAppSettings.Instance.DotfuscatorPath.Value, arguments, throwIfFailed: false);
            if (!File.Exists(mapFile))
                throw new RaltaZaFailedException("Obfuscation failed: no map file " + mapFile);
        }
    }
}
