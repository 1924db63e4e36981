/*
 * Runs the tests of each configured test assembly and then publishes the results. Execute first
 * pulls "dev" through the pitcher block, then empties and prepares SolutionRoot\TestResults once.
 * For each assembly it asks the name extractor which tests to run, runs them in chunks inside a
 * test-database cleanup scope, and turns each TRX results file that exists into ITrxEntity
 * records. The extractor type decides what follows: Reservoir sends the records, with TeamCity
 * build details, to the results handler inside the scope, while Lagoon saves statistics after the
 * scope ends. Every assembly that produced records then has its distinct TRX files imported into
 * MTM under the common DLL's file version.
 */
using BizArk.Core.Extensions.StringExt;
using FluentTc;
using FluentTc.Domain;
using FluentTc.Locators;
using Humanizer;
using RaltaZa.Blocks.Agent;
using RaltaZa.Blocks.Agent.ScreenResolution;
using RaltaZa.Blocks.BuildAnalysis;
using RaltaZa.Blocks.Pitcher;
using RaltaZa.Blocks.Tests;
using RaltaZa.Blocks.Tests.Mtm;
using RaltaZa.Helpers;
using RaltaZa.Helpers.MsTest;
using RaltaZa.Helpers.MsTest.Domain;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Helpers.TeamCity.Domain;
using RaltaZa.Logging;
using ValraLor.Infrastructure.Common.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using EasyHttp.Infrastructure;
using Microsoft.TeamFoundation.TestManagement.Client;
using RaltaZa.Blocks.Tests.Domain;
using RaltaZa.Runners.BuildAnalyzer;

namespace RaltaZa.Runners.TestsPipeline
{
    public class TestsPipelineRunner : IRunner
    {
        private readonly IMsTestByChunkExecuter m_MsTestByChunkExecuter;
        private readonly ITestsPipelineArgs m_TestsPipelineArgs;
        private readonly ICleanTestsDbsBlock m_CleanTestsDbsBlock;
        private readonly IMsTestExecutor m_MsTestExecutor;
        private readonly IResultsDirectoryPreparer m_ResultsDirectoryPreparer;
        private readonly ITestNameExtractor m_TestNameExtractor;
        private readonly IAutoFixScreenResolutionBlock m_AutoFixScreenResolutionBlock;
        private readonly ITeamCityLocalTcFactory m_LocalTcFactory;
        private readonly IRaltaZaLogger m_RaltaZaLogger;
        private readonly ITrxFileParser m_TrxFileParser;
        private readonly ITestsPipelineResultsHandler m_TestsPipelineResultsHandler;
        private readonly IFileSystem m_FileSystem;
        private readonly ISaveStatisticsHandler m_SaveStatisticsHandler;
        private readonly IFailedTestsAnalysisBlock m_FailedTestsAnalysisBlock;
        private readonly ITeamCityChangesRetriever m_TeamCityChangesRetriever;
        private readonly IBuildAnalysisResultHandler m_BuildAnalysisResultHandler;
        private readonly IVersionHelper m_VersionHelper;
        private readonly ITeamCityBuildRetriever m_TeamCityBuildRetriever;
        private readonly IPitcherBlock m_PitcherBlock;
        private readonly ITestResultFilesImporterToMtm m_FilesImporterToMtm;

        public TestsPipelineRunner(ITestsPipelineArgs testsPipelineArgs,
            IMsTestByChunkExecuter msTestByChunkExecuter,
            ICleanTestsDbsBlock cleanTestsDbsBlock,
            IMsTestExecutor msTestExecutor,
            IResultsDirectoryPreparer resultsDirectoryPreparer,
            ITestNameExtractor testNameExtractor,
            IAutoFixScreenResolutionBlock autoFixScreenResolutionBlock,
            ITeamCityLocalTcFactory localTcFactory,
            IRaltaZaLogger raltaZaLogger,
            ITrxFileParser trxFileParser,
            ITestsPipelineResultsHandler testsPipelineResultsHandler,
            IFileSystem fileSystem,
            ISaveStatisticsHandler saveStatisticsHandler,
            IFailedTestsAnalysisBlock failedTestsAnalysisBlock,
            ITeamCityChangesRetriever teamCityChangesRetriever,
            IBuildAnalysisResultHandler buildAnalysisResultHandler,
            IVersionHelper versionHelper,
            ITeamCityBuildRetriever teamCityBuildRetriever,
            IPitcherBlock pitcherBlock,
            ITestResultFilesImporterToMtm filesImporterToMtm)
        {
            m_TestsPipelineArgs = testsPipelineArgs;
            m_MsTestByChunkExecuter = msTestByChunkExecuter;
            m_CleanTestsDbsBlock = cleanTestsDbsBlock;
            m_MsTestExecutor = msTestExecutor;
            m_ResultsDirectoryPreparer = resultsDirectoryPreparer;
            m_TestNameExtractor = testNameExtractor;
            m_AutoFixScreenResolutionBlock = autoFixScreenResolutionBlock;
            m_LocalTcFactory = localTcFactory;
            m_RaltaZaLogger = raltaZaLogger;
            m_TrxFileParser = trxFileParser;
            m_TestsPipelineResultsHandler = testsPipelineResultsHandler;
            m_FileSystem = fileSystem;
            m_SaveStatisticsHandler = saveStatisticsHandler;
            m_FailedTestsAnalysisBlock = failedTestsAnalysisBlock;
            m_TeamCityChangesRetriever = teamCityChangesRetriever;
            m_BuildAnalysisResultHandler = buildAnalysisResultHandler;
            m_VersionHelper = versionHelper;
            m_TeamCityBuildRetriever = teamCityBuildRetriever;
            m_PitcherBlock = pitcherBlock;
            m_FilesImporterToMtm = filesImporterToMtm;
        }

        public void Execute()
        {
            // Nothing guards this call, so if it throws, the run ends before the results folder is
            // touched or any test runs.
            m_PitcherBlock.Pull("dev");

            // Used only in the Reservoir branch below, where its TeamcityBuildId names the build
            // whose details are fetched.
            var localTc = m_LocalTcFactory.CreateLocalTc();
            var testsResultsPath = Path.Combine(m_TestsPipelineArgs.SolutionRoot, "TestResults");

            // Clearing comes before preparing, so the prepared directory is not wiped afterwards.
            // This happens once per run, and every assembly then writes into the same folder.
            m_MsTestExecutor.ClearResultsPath(testsResultsPath);
            m_ResultsDirectoryPreparer.PrepareResultsDirectory(testsResultsPath);

            foreach (var testAssembly in m_TestsPipelineArgs.TestAssemblies)
            {
                string[] testsToBeExecuted;
                try
                {
                    // Only a missing TeamCity build id is caught. The assembly is then skipped and
                    // the loop moves on, while any other exception from the extractor ends the
                    // whole run.
                    testsToBeExecuted = m_TestNameExtractor.GetTestsToBeExecuted(testAssembly, m_TestsPipelineArgs.SolutionRoot, m_TestsPipelineArgs.BuildId, m_TestsPipelineArgs.ExtractorType, m_TestsPipelineArgs.BuildFlavor, m_TestsPipelineArgs.TestClassNames);
                }
                catch (TeamCityBuildIdNotFound)
                {
                    m_RaltaZaLogger.Info("GetTestsToBeExecuted didn't return any testsToBeExecuted for buildId: {0}", m_TestsPipelineArgs.BuildId);
                    continue;
                }

                // Declared outside the using block so the records outlive the cleanup scope and
                // can be used by the statistics and MTM steps after it is disposed.
                var trxEntities = new List<ITrxEntity>();
                // Test execution and Reservoir result handling both run inside this scope. The
                // scope is disposed before statistics are saved and results are imported.
                using (var scope = m_CleanTestsDbsBlock.CreateCleanupScope(true))
                {
                    var testAssemblyPath = Path.Combine(m_TestsPipelineArgs.BinariesRoot, testAssembly);

                    // An empty test list means nothing runs, trxEntities stays empty, and the
                    // statistics and MTM steps below are skipped for this assembly.
                    if (testsToBeExecuted.Any())
                    {
                        trxEntities.AddRange(ExecuteTestMethods(testAssemblyPath, testsResultsPath, testsToBeExecuted, m_TestsPipelineArgs.TestCategory, m_TestsPipelineArgs.TestSettingsRoot));

                        if (m_TestsPipelineArgs.ExtractorType == ExtractorType.Reservoir)
                        {
                            long buildId = localTc.TeamcityBuildId;
                            // Placeholder build that carries only the local build id, with empty
                            // strings, nulls and DateTime.MinValue elsewhere. If the details
                            // request below fails, HandleResults still receives a build object
                            // with the right id.
                            IBuild teamcityBuild = new Build(buildId,
                                "",
                                null,
                                DateTime.MinValue,
                                DateTime.MinValue,
                                DateTime.MinValue,
                                null, null, null, 
                                string.Empty);
                            try
                            {
                                teamcityBuild = m_TeamCityBuildRetriever.GetBuildDetails(buildId);
                            }
                            catch (HttpException e)
                            {
                                m_RaltaZaLogger.Warn("###failed: m_TeamCityBuildRetriever.GetBuildDetails({0})\r\n{1}", buildId,e);
                            }
                            m_TestsPipelineResultsHandler.HandleResults(trxEntities, m_TestsPipelineArgs.SolutionRoot, teamcityBuild);
                        }
                    }
                }
                if (trxEntities.Any())
                {
                    m_RaltaZaLogger.Info("###trxEntities count: {0}\n m_TestsPipelineArgs.ExtractorType: {1}",trxEntities.Count, m_TestsPipelineArgs.ExtractorType);

                    // Lagoon results are saved as statistics here, after the cleanup scope.
                    // Reservoir results were already handed to the results handler inside it, and
                    // both kinds continue to the MTM import.
                    if (m_TestsPipelineArgs.ExtractorType == ExtractorType.Lagoon)
                    {
                        m_RaltaZaLogger.Info("###SaveStatistics");
                        m_SaveStatisticsHandler.SaveStatistics(trxEntities);
                    }

                    // The file version of ValraLor.Infrastructure.Common.dll in BinariesRoot
                    // becomes the version string under which results are imported.
                    var versionString = m_VersionHelper.ReadFileVersionFromDll(Path.Combine(m_TestsPipelineArgs.BinariesRoot, "ValraLor.Infrastructure.Common.dll"));
                    // Many records come from the same TRX file, so duplicate paths are dropped to
                    // hand each file to the importer once.
                    string[] trxFilePaths = trxEntities.Select(x=>x.TrxFilePath).Distinct().ToArray();
                    m_RaltaZaLogger.Info("###m_FilesImporterToMtm.ImportTestResultsFilesToMtm: {0},{2}TrxFilePaths:{1}{2}tfsRoot:{3}",
                        versionString, string.Join(Environment.NewLine,trxFilePaths), Environment.NewLine, m_TestsPipelineArgs.TfsRoot);
                    m_FilesImporterToMtm.ImportTestResultsFilesToMtm(versionString, m_TestsPipelineArgs.TfsRoot, false, trxFilePaths);
                    m_RaltaZaLogger.Info("###m_FilesImporterToMtm.ImportTestResultsFilesToMtm - done");
                }
            }
        }

        /// <summary>
        /// Runs the whole assembly in a single call to m_MsTestExecutor instead of by test name in
        /// chunks. It then drops missing results files and parses the rest, just as
        /// ExecuteTestMethods does.
        /// </summary>
        private List<ITrxEntity> ExecuteTestCategory(string assemblyPath, string testsResultsPath, string testSettings = null)
        {
            var trxEntities = m_MsTestExecutor.Execute(
                    assemblyPath.AsArray(),
                    testsResultsPath,
                    string.Empty,
                    true,
                    ExtractorType.Reservoir.ToString(),
                    testSettings,
                    null)
                .Where(FileExists)
                .SelectMany(ParseTestResults)
                .ToList();
            return trxEntities;
        }

        private List<ITrxEntity> ExecuteTestMethods(string assemblyPath, string testsResultsPath, string[] testsToBeExecuted, string testCategory, string testSettings = null)
        {
            // The Where and SelectMany steps are lazy and are forced by ToList. Each results file
            // is checked for existence, and logged, before it is parsed, so a missing file is
            // skipped rather than handed to the parser.
            return ExecuteTestsByChunks(assemblyPath, testsResultsPath, testsToBeExecuted, testCategory, testSettings)
                .Where(FileExists)
                .SelectMany(ParseTestResults)
                .ToList();
        }

        private IEnumerable<IAssemblyTestResult> ExecuteTestsByChunks(string assemblyPath, string testsResultsPath, string[] testsToBeExecuted, string testCategory, string testSettings = null)
        {
            // chunkSize is fixed at 50 and no configuration name is passed.
            // IgnoreMissingResultsFile comes from the pipeline arguments, and results files that
            // still do not exist are filtered out afterwards by FileExists.
            return m_MsTestByChunkExecuter.ExecuteTestsByChunks(
                                 testAssembly: assemblyPath,
                                 testsResultsPath: testsResultsPath,
                                 testConfigurationName: null,
                                 testCategory: testCategory,
                                 testMethodNames: testsToBeExecuted,
                                 chunkSize: 50,
                                 ignoreMissingResultsFile: m_TestsPipelineArgs.IgnoreMissingResultsFile,
                                 testSettings: testSettings);
        }

        private IList<ITrxEntity> ParseTestResults(IAssemblyTestResult assemblyTestResult)
        {
            var outcomes = m_TrxFileParser.Parse(assemblyTestResult.ResultsFilePath);
            // Logs one summary entry per outcome. Humanizer's ToQuantity puts the count in front
            // and singularizes for a count of one, so three passes and one failure log as "3
            // Passed Tests, 1 Failed Test".
            m_RaltaZaLogger.Info(String.Join(", ", outcomes.GroupBy(t => t.TestOutcome).Select(a => "{0} Tests".FormatWith(a.Key).ToQuantity(a.Count())).ToArray()));
            return outcomes;
        }

        /// <summary>
        /// Used as the filter ahead of parsing. It logs each results path together with whether
        /// that file exists, so skipped files can still be seen in the log.
        /// </summary>
        private bool FileExists(IAssemblyTestResult t)
        {
            var exists = m_FileSystem.File.Exists(t.ResultsFilePath);
            m_RaltaZaLogger.Info("File {0} {1}", t.ResultsFilePath, exists ? "exists" : "does not exist");
            return exists;
        }

        public string Name
        {
            // Uses the runtime type, so a derived runner reports its own class name rather than
            // TestsPipelineRunner.
            get { return GetType().Name; }
        }
    }
}
