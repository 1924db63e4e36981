/*
 * Analyzes a TeamCity build's newly failed tests and hands the outcome to a result handler. It
 * fetches the new failures and marks those with known errors as infrastructure errors. It stops
 * early with a build status text when there are no failures, no remaining tests or no changes.
 * Otherwise it reads the build details and requires at least one snapshot dependency. It then runs
 * the failed-tests analysis on the changes and remaining tests, reads a file version from a DLL in
 * the binaries root, and sends all results to the handler.
 */
using System.Collections.Generic;
using System.Linq;
using FluentTc.Domain;
using RaltaZa.Blocks.BuildAnalysis.Domain;
using RaltaZa.Helpers;
using RaltaZa.Helpers.MsTest.Domain;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Logging;
using RaltaZa.Runners.BuildAnalyzer;
using ValraLor.Infrastructure.Common.Helpers;
using TeamCitySharp.DomainEntities;
using System.IO;

namespace RaltaZa.Blocks.BuildAnalysis
{
    public class BuildAnalyzerBlock : IBuildAnalyzerBlock
    {
        private readonly IBuildAnalysisResultFactory m_BuildAnalysisResultFactory;
        private readonly IBuildAnalysisResultHandler m_BuildAnalysisResultHandler;
        private readonly IFailedTestsAnalysisBlock m_FailedTestsAnalysisBlock;
        private readonly ITeamCityBuildRetriever m_TeamCityBuildRetriever;
        private readonly ITeamCityChangesRetriever m_TeamCityChangesRetriever;
        private readonly ITeamCityInteractLogger m_TeamCityInteractLogger;
        private readonly ITeamCityNewFailedTestsRetriever m_TeamCityNewFailedTestsRetriever;
        private readonly ITestsFilter m_TestsFilter;
        private readonly IVersionHelper m_VersionHelper;
        private readonly IAnalyzerLogger m_Logger;

        public BuildAnalyzerBlock(ITeamCityChangesRetriever teamCityChangesRetriever,
            IFailedTestsAnalysisBlock failedTestsAnalysisBlock,
            IBuildAnalysisResultHandler buildAnalysisResultHandler,
            ITeamCityBuildRetriever teamCityBuildRetriever,
            ITeamCityNewFailedTestsRetriever teamCityNewFailedTestsRetriever,
            ITestsFilter testsFilter,
            IBuildAnalysisResultFactory buildAnalysisResultFactory,
            ITeamCityInteractLogger teamCityInteractLogger,
            IVersionHelper versionHelper, IAnalyzerLogger logger)
        {
            m_TeamCityChangesRetriever = teamCityChangesRetriever;
            m_FailedTestsAnalysisBlock = failedTestsAnalysisBlock;
            m_BuildAnalysisResultHandler = buildAnalysisResultHandler;
            m_TeamCityBuildRetriever = teamCityBuildRetriever;
            m_TeamCityNewFailedTestsRetriever = teamCityNewFailedTestsRetriever;
            m_TestsFilter = testsFilter;
            m_BuildAnalysisResultFactory = buildAnalysisResultFactory;
            m_TeamCityInteractLogger = teamCityInteractLogger;
            m_VersionHelper = versionHelper;
            m_Logger = logger;
        }

        /// <summary>
        /// solutionRoot is used only by the failed-tests analysis, and isStable only by the result
        /// handler.
        /// </summary>
        public void Analyze(long buildId, bool isStable, string binariesRoot, string solutionRoot)
        {
            m_Logger.Info("Getting new failed tests for build {0} ...", buildId);
            var newFailedTests = m_TeamCityNewFailedTestsRetriever.GetNewFailedTests(binariesRoot, buildId);
            m_Logger.Info("Found {0} new failed tests", newFailedTests.Count);

            if (!newFailedTests.Any())
            {
                // With no new failures, nothing is analyzed and the handler is never called; only
                // the build status text explains why.
                m_TeamCityInteractLogger.ChangeBuildStatus(null, "No new failed tests");
                return;
            }

            var buildAnalysisResults = new List<IBuildAnalysisResult>();

            var testsWithKnownErrors = m_TestsFilter.GetTestsWithKnownErrors(newFailedTests);
            // Known-error tests get no change, so their results have no investigator and an empty
            // changeset. The same entity serves as both original and current.
            buildAnalysisResults.AddRange(testsWithKnownErrors
                .Select(t => m_BuildAnalysisResultFactory.CreateBuildAnalysisResult(t,
                    null,
                    BuildAnalysisResultReason.InfrastructureError, t)).ToList());
            
            if (testsWithKnownErrors.Any())
            {
                m_Logger.Info("Skipping {0} tests with known errors", testsWithKnownErrors.Count);
            }
            
            // Except relies on the entities' equality, so the filter must return the same or equal
            // objects for them to be removed. The known-error results built above are dropped on
            // either early return below.
            var testsToRun = newFailedTests.Except(testsWithKnownErrors).ToList();
            if (!testsToRun.Any())
            {
                m_Logger.Info("No tests, terminating");
                m_TeamCityInteractLogger.ChangeBuildStatus(null, "No tests");
                return;
            }

            var changes = m_TeamCityChangesRetriever.GetChangesByBuildId(buildId);
            if (!changes.Any())
            {
                m_Logger.Info("No changes, terminating");
                m_TeamCityInteractLogger.ChangeBuildStatus(null, "No changes");
                return;
            }

            var buildDetails = m_TeamCityBuildRetriever.GetBuildDetails(buildId);

            // The analysis needs snapshot dependency ids, so a configuration without any is a hard
            // failure. It is thrown with the exception that the analyzer logger returns.
            if (!buildDetails.BuildConfiguration.SnapshotDependencies.SnapshotDependency.Any())
            {
                throw m_Logger.TerminateWithError("Missing snapshot dependency", string.Format("Build configuration {0} does not have snapshot dependency.",
                    buildDetails.BuildConfiguration.Id));
            }

            var snapshotDependencies =
                buildDetails.BuildConfiguration.SnapshotDependencies.SnapshotDependency.Select(r => r.Id).ToArray();

            buildAnalysisResults.AddRange(m_FailedTestsAnalysisBlock.AnalyzeFailedTests(changes, testsToRun, solutionRoot,
                snapshotDependencies, binariesRoot));

            // The version is read from ValraLor.Infrastructure.Common.dll in the binaries root.
            var version = m_VersionHelper.ReadFileVersionFromDll(Path.Combine(binariesRoot, "ValraLor.Infrastructure.Common.dll"));
            // Known-error and analyzed results are handled together in one call, and the last
            // argument is always null here.
            m_BuildAnalysisResultHandler.HandleAnalysisResults(buildAnalysisResults, buildDetails, 
                isStable, binariesRoot, version, null);
        }

    }
}
