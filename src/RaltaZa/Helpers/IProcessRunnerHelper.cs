/*
 * Runs an executable with arguments; by default no working directory, 0 retries, and throwIfFailed
 * and logOutput true.
 */
namespace RaltaZa.Helpers
{
    public interface IProcessRunnerHelper
    {
        RunResult Run(string execPath, string arguments, string workingDirectory = null, int retries = 0, bool throwIfFailed = true, bool logOutput = true);
    }
}
