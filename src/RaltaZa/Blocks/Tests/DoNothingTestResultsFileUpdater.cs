/*
 * Implements ITestResultsFileUpdater by leaving the results file untouched and ignoring both
 * arguments.
 */
namespace RaltaZa.Blocks.Tests
{
    public class DoNothingTestResultsFileUpdater : ITestResultsFileUpdater
    {
        public void UpdateTestResultsFile(string trxFile, string configName)
        {
        }
    }
}
