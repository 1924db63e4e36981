/*
 * Attributes failing tests to the changeset that last touched them, then reports the result as a
 * CSV file. For each build configuration of a project, it takes the last build, reads its failed
 * test results, finds the test's source file under the solution root by class name, and asks the
 * source-control annotation for changesets touching that test. The first changeset found gives the
 * owner, changeset id and comment of one result row, always tagged as an unstable test.
 * Configurations without a build or artifacts, and tests without a source file or changeset, are
 * skipped rather than failing the run. All rows go to a timestamped CSV file in the solution root,
 * which is then published as a build artifact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using RaltaZa.Blocks.BuildAnalysis.Domain;
using RaltaZa.Helpers.MsTest.Domain;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Helpers.TeamCity.Domain;
using RaltaZa.Helpers.TeamFoundation;
using RaltaZa.Logging;
using RaltaZa.Runners.BuildAnalyzer;
using System.IO.Abstractions;
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Runners
{
    public class TestsOwnerFinderRunner : IRunner
    {
        private readonly ITeamCityBuildTestResultsRetriever m_BuildTestResultsRetriever;
        private readonly ICsvFileGenerator m_CsvFileGenerator;
        private readonly IFileSystem m_FileSystem;
        private readonly ITeamCityClientFactory m_TeamCityClientFactory;
        private readonly ITeamFoundationAnnotation m_TeamFoundationAnnotation;
        private readonly ITestsOwnerFinderArgs m_TestsOwnerFinderArgs;
        private readonly IRaltaZaLogger m_RaltaZaLogger;
        private readonly ITeamCityInteractLogger m_TeamCityInteractLogger;
        private readonly ITeamCityConnectionDetails m_TeamCityConnectionDetails;

        public TestsOwnerFinderRunner(ITeamCityClientFactory teamCityClientFactory,
            ITeamCityBuildTestResultsRetriever
                buildTestResultsRetriever,
            ITeamFoundationAnnotation teamFoundationAnnotation,
            IFileSystem fileSystem,
            ITestsOwnerFinderArgs testsOwnerFinderArgs,
            ICsvFileGenerator csvFileGenerator,
            IRaltaZaLogger raltaZaLogger,
            ITeamCityInteractLogger teamCityInteractLogger,
            ITeamCityConnectionDetails teamCityConnectionDetails)
        {
            m_TeamCityClientFactory = teamCityClientFactory;
            m_BuildTestResultsRetriever = buildTestResultsRetriever;
            m_TeamFoundationAnnotation = teamFoundationAnnotation;
            m_FileSystem = fileSystem;
            m_TestsOwnerFinderArgs = testsOwnerFinderArgs;
            m_CsvFileGenerator = csvFileGenerator;
            m_RaltaZaLogger = raltaZaLogger;
            m_TeamCityInteractLogger = teamCityInteractLogger;
            m_TeamCityConnectionDetails = teamCityConnectionDetails;
        }

        public void Execute()
        {
            var teamCityClient = m_TeamCityClientFactory.CreateTeamCityClient(m_TeamCityConnectionDetails);

            var buildConfigs = teamCityClient.BuildConfigs.ByProjectId(m_TestsOwnerFinderArgs.ProjectId);

            IList<IBuildAnalysisResult> analysisResults = new List<IBuildAnalysisResult>();
            foreach (BuildConfig buildConfig in buildConfigs)
            {
                m_RaltaZaLogger.Info("Looking for owner of tests in build configuration {0}", buildConfig.WebUrl);

                Build lastBuild = teamCityClient.Builds.LastBuildByBuildConfigId(buildConfig.Id);

                // A configuration that has never built is skipped silently.
                if (lastBuild == null)
                {
                    continue;
                }

                List<ITrxEntity> lastBuildTestResults = GetFailedTests(lastBuild);

                foreach (ITrxEntity testResult in lastBuildTestResults)
                {
                    string testFileName = GetTestFileName(testResult);

                    // The whole solution tree is searched recursively; when several files share
                    // the name, the first path returned is used.
                    var testSourcePaths =
                        m_FileSystem.Directory.GetFiles(m_TestsOwnerFinderArgs.SolutionRoot, testFileName,
                            System.IO.SearchOption.AllDirectories);

                    if (!testSourcePaths.Any())
                    {
                        m_RaltaZaLogger.Warn("Test file was not found {0}", testFileName);
                        continue;
                    }

                    var annotationChangesets = m_TeamFoundationAnnotation.GetAnnotationChangesets(testSourcePaths[0],
                        testResult.TestName);

                    if (!annotationChangesets.Any())
                    {
                        continue;
                    }

                    // Only the first annotation changeset is used as the owner source.
                    var changeset = annotationChangesets[0];

                    analysisResults.Add(new BuildAnalysisResult(testResult.TestName, testResult.Message,
                        testResult.StackTrace, changeset.Owner,
                        changeset.ChangesetId.ToString(), changeset.Comment, BuildAnalysisResultReason.UnstableTest,
                        testResult.ClassName, testResult.StdOut, testResult, testResult));
                }
            }

            // The hh and tt specifiers give a 12-hour clock with an AM/PM marker, so morning and
            // evening runs get different names.
            var resultsCsvPath = m_FileSystem.Path.Combine(m_TestsOwnerFinderArgs.SolutionRoot,
                $"Report-{DateTime.Now:yyyy-MM-dd_hh-mm-ss-tt}.csv");

            m_RaltaZaLogger.Info("Results were written to {0}", resultsCsvPath);

            m_CsvFileGenerator.GenerateCsvFile(analysisResults, resultsCsvPath);

            // Publishing happens after the file is written, so the artifact is the complete
            // report.
            m_TeamCityInteractLogger.PublishArtifacts(resultsCsvPath);
        }

        private List<ITrxEntity> GetFailedTests(Build build)
        {
            List<ITrxEntity> failedTests;
            try
            {
                // Test results are read from BinariesRoot, inherited from the args base type, and
                // only those whose IsFailed returns true are kept.
                failedTests =
                    m_BuildTestResultsRetriever.GetBuildTestResults(m_TestsOwnerFinderArgs.BinariesRoot, build.Id)
                        .Where(t => t.IsFailed()).ToList();
            }
            catch (TeamCityBuildArtifactsFileNotFound ex)
            {
                // Missing artifacts give an empty list, so that build adds no rows and the loop
                // moves on to the next configuration.
                m_RaltaZaLogger.Warn("Could not find build artifacts {0} for build {1}", ex.ArtifactFileName,
                    ex.BuildId);
                failedTests = new List<ITrxEntity>();
            }

            return failedTests;
        }

        private static string GetTestFileName(ITrxEntity testResult)
        {
            string fullClassName = testResult.ClassName;

            // The part after the last dot is used as the file name. Example: "A.B.FooTests" gives
            // "FooTests.cs"; a name without a dot gives LastIndexOf of -1, so the whole name plus
            // ".cs" is used.
            return fullClassName.Substring(fullClassName.LastIndexOf(".") + 1) + ".cs";
        }

        public string Name => GetType().Name;
    }
}
