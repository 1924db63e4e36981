/*
 * Handles the results file after a test assembly run. It checks that the file exists, optionally
 * rewrites it through the updater with the configuration name, hands it to the TeamCity logger for
 * import, and logs an error when the run did not succeed. A missing file throws
 * RaltaZaFailedException unless ignoreMissingResultsFile is set.
 */
using System.IO.Abstractions;
using RaltaZa.Blocks.Tests.Domain;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Tests
{
    public class TestResultsFileProcessor : ITestResultsFileProcessor
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly ITeamCityInteractLogger m_TeamCityLogger;
        private readonly ITestResultsFileUpdater m_TestResultsFileUpdater;
        private readonly IFileSystem m_FileSystem;

        public TestResultsFileProcessor(IRaltaZaLogger logger, ITeamCityInteractLogger teamCityLogger, IFileSystem fileSystem, ITestResultsFileUpdater testResultsFileUpdater)
        {
            m_Logger = logger;
            m_TeamCityLogger = teamCityLogger;
            m_FileSystem = fileSystem;
            m_TestResultsFileUpdater = testResultsFileUpdater;
        }

        public void ProcessResultsFile(string testAssemblyPath, string configuration, string resultsFilePath, bool success, bool noTestsWereExecuted, bool ignoreMissingResultsFile = false)
        {
            // When no tests ran and missing files are tolerated, the method returns before
            // checking the file, so nothing is rewritten or imported.
            if (noTestsWereExecuted && ignoreMissingResultsFile)
                return;
            
            if (!m_FileSystem.File.Exists(resultsFilePath))
            {
                m_Logger.ErrorFormat("File not found: '{0}'. Make sure your test class has at least one test which is not 'Ignored'", resultsFilePath);
                // With the flag set, the error above is still logged, but the method returns
                // without importing anything.
                if (ignoreMissingResultsFile)
                    return;

                throw  new RaltaZaFailedException("Missing Results File");
            }

            // A null configuration skips the rename step, and the file is imported exactly as the
            // run wrote it.
            if (configuration != null)
                m_TestResultsFileUpdater.UpdateTestResultsFile(resultsFilePath, configuration);

            m_TeamCityLogger.ImportTestResults(resultsFilePath);
            // A failed run is only logged here and does not throw; by this point its results have
            // already been imported.
            if (!success)
            {
                m_Logger.ErrorFormat("Errors in test assembly: {0}. Results file: {1}", testAssemblyPath, resultsFilePath);
            }
        }
    }
}
