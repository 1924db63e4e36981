/*
 * Result of running one test assembly: success flag, results and log file paths, captured process
 * output and error text, and exit code.
 */
namespace RaltaZa.Blocks.Tests.Domain
{
    public interface IAssemblyTestResult
    {
        bool Success { get; }
        string TestAssemblyPath { get; }
        string ResultsFilePath { get; }
        string LogFilePath { get; }
        string ProcessOutput { get; }
        string ProcessError { get; }
        int ExitCode { get; }
    }
}
