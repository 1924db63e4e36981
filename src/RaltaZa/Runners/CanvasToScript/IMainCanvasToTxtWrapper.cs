/*
 * Analyzes one file, given by path, with no return value.
 */
namespace RaltaZa.Runners.CanvasToScript
{
    public interface IMainCanvasToTxtWrapper
    {
        void AnalyzeMainCanvas(string fileToHandle);
    }
}
