/*
 * Handles one assembly's results file, given configuration, success and whether no tests ran;
 * ignoreMissingResultsFile defaults to false.
 */
namespace RaltaZa.Blocks.Tests
{
    public interface ITestResultsFileProcessor
    {
        void ProcessResultsFile(string testAssemblyPath, string configuration, string resultsFilePath, bool success, bool noTestsWereExecuted, bool ignoreMissingResultsFile = false);
    }
}
