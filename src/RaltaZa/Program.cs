/*
 * Console entry point that selects one runner from the command line, runs it, and turns the
 * outcome into the process exit code. Parsing happens twice: BasicArgs first supplies the runner
 * type, the TeamCity flag and the debug flags, then the chosen runner's own args type is filled
 * and validated. Invalid arguments or a help request give -2, and any unexpected exception gives
 * -1. A RaltaZaFailedException gives -1 locally, but on TeamCity it is reported as a FAILURE build
 * status and the process still exits 0.
 */
using System;
using System.Diagnostics;
using BizArk.Core.CmdLine;
using RaltaZa.Helpers;
using RaltaZa.Logging;
using RaltaZa.Runners;
using RaltaZa.Runners.AgentMaintenance;
using RaltaZa.Runners.AgentPrep;
using RaltaZa.Runners.AllBugs;
using RaltaZa.Runners.ArchiveFolder;
using RaltaZa.Runners.AsciiPreview;
using RaltaZa.Runners.BuildAnalyzer;
using RaltaZa.Runners.BuildPerClassCopier;
using RaltaZa.Runners.BuildPendingChanges;
using RaltaZa.Runners.BuildRetry;
using RaltaZa.Runners.CanvasToScript;
using RaltaZa.Runners.Ci;
using RaltaZa.Runners.CopyEverything;
using RaltaZa.Runners.CopyFiles;
using RaltaZa.Runners.CopyServerToDrop;
using RaltaZa.Runners.CopyToDrop;
using RaltaZa.Runners.CustomTests;
using RaltaZa.Runners.Ding;
using RaltaZa.Runners.FastQsConfig;
using RaltaZa.Runners.GetGood;
using RaltaZa.Runners.InsertToMtm;
using RaltaZa.Runners.InsertToMtmDb;
using RaltaZa.Runners.KnowledgeBase;
using RaltaZa.Runners.Lazy;
using RaltaZa.Runners.LicenseGenerator;
using RaltaZa.Runners.Pitcher;
using RaltaZa.Runners.PitcherPush;
using RaltaZa.Runners.PrepareVm;
using RaltaZa.Runners.PvReport;
using RaltaZa.Runners.RunTests;
using RaltaZa.Runners.SendEmail;
using RaltaZa.Runners.SetupAutomation;
using RaltaZa.Runners.Suite;
using RaltaZa.Runners.TriggerBuild;
using RaltaZa.Runners.UnitTests;
using RaltaZa.Runners.VmWareAutomation;
using RaltaZa.Runners.WebTests;
using RaltaZa.Runners.XmlToHtml;
using RaltaZa.Runners.Karma;
using RaltaZa.Runners.PermissionTestParser;
using RaltaZa.Runners.PinBuild;
using RaltaZa.Runners.TfsDriverVersion;
using RaltaZa.Runners.Playground;
using RaltaZa.Runners.AddVersion;
using RaltaZa.Runners.Compile;
using RaltaZa.Runners.DatabaseComparer;
using RaltaZa.Runners.Prepare3rdParty;
using RaltaZa.Runners.PrepareDevEnv;
using RaltaZa.Runners.Sample;
using RaltaZa.Runners.InstallationFlow;
using RaltaZa.Runners.AutomationRegressionReporter;
using RaltaZa.Runners.ParallelBuild;
using RaltaZa.Runners.AlveZo;
using RaltaZa.Runners.TestStatistics;
using RaltaZa.Runners.TestsPipeline;

namespace RaltaZa
{
    public static class Program
    {
        /// <summary>
        /// Set once from BasicArgs before any runner starts. Errors logged before that point, such
        /// as invalid basic arguments, are therefore written without TeamCity wrapping.
        /// </summary>
        private static bool m_IsTeamCity;

        /// <summary>
        /// Main returns nothing, so the result is reported only through Environment.ExitCode.
        /// </summary>
        private static void Main()
        {
            ExitCode exitCode;
            try
            {
                BasicArgs basicArgs;

                if (!ParseArgs(out basicArgs))
                {
                    exitCode = ExitCode.InvalidArgs;
                }
                else
                {
                    // Either debug flag asks for a debugger to attach before the runner starts.
                    if (basicArgs.DebugMode || basicArgs.Debug)
                        System.Diagnostics.Debugger.Launch();

                    m_IsTeamCity = basicArgs.IsTeamCity;
                    exitCode = ExecuteRunner(basicArgs.RunnerType);
                }
            }
            catch (Exception ex)
            {
                LogError(ex.ToString());
                exitCode = ExitCode.UnknownError;
            }

            Environment.ExitCode = (int) exitCode;
        }

        /// <summary>
        /// A new logger is built for every error, so log4net configuration is read again on each
        /// call.
        /// </summary>
        private static void LogError(string error)
        {
            var logger = CreateLogger();
            logger.ErrorFormat(error);
        }

        /// <summary>
        /// Max verbosity means nothing logged through this logger is filtered out, including the
        /// Info line that prints runner arguments.
        /// </summary>
        private static RaltaZaLogger CreateLogger()
        {
            return new RaltaZaLogger(m_IsTeamCity, BuildVerbosity.Max);
        }

        /// <summary>
        /// Each args type fills itself through Initialize, without being handed the arguments.
        /// Invalid input or a help request logs help text wrapped at 80 columns as an error and
        /// returns false, so asking for help also ends with the InvalidArgs code.
        /// </summary>
        private static bool ParseArgs<TArgs>(out TArgs args)
            where TArgs : ICmdLineObject, new()
        {
            var isValid = false;

            args = new TArgs();
            args.Initialize();

            isValid = (args.IsValid() && !args.Help);
            if (!isValid)
                LogError(args.GetHelpText(80));

            return isValid;
        }

        /// <summary>
        /// Adding a runner needs a case here, otherwise the default branch throws and Main exits
        /// with -1. Case names need not match the runner types, as the QPM case shows.
        /// </summary>
        private static ExitCode ExecuteRunner(RunnerType runnerType)
        {
            switch (runnerType)
            {
                case RunnerType.CopyToDrop:
                    return ExecuteRunner<CopyToDropArgs, CopyToDropRunner>();
                case RunnerType.GetGood:
                    return ExecuteRunner<GetGoodArgs, GetGoodRunner>();
                case RunnerType.SetupAutomation:
                    return ExecuteRunner<SetupAutomationArgs, SetupAutomationRunner>();
                case RunnerType.CopyEverything:
                    return ExecuteRunner<CopyEverythingArgs, CopyEverythingRunner>();
                case RunnerType.PinBuild:
                    return ExecuteRunner<PinBuildArgs, PinBuildRunner>();
                case RunnerType.Vm:
                    return ExecuteRunner<VmArgs, VmRunner>();
                case RunnerType.TriggerBuild:
                    return ExecuteRunner<TriggerBuildArgs, TriggerBuildRunner>();
                case RunnerType.KnowledgeBaseCi:
                    return ExecuteRunner<KnowledgeBaseCiArgs, KnowledgeBaseCiRunner>();
                case RunnerType.Ci:
                    return ExecuteRunner<CiArgs, CiRunner>();
                case RunnerType.Suite:
                    return ExecuteRunner<SuiteArgs, SuiteRunner>();
                case RunnerType.LicenseGenerator:
                    return ExecuteRunner<LicenseGeneratorArgs, LicenseGeneratorRunner>();
                case RunnerType.CustomTests:
                    return ExecuteRunner<CustomTestsArgs, CustomTestsRunner>();
                case RunnerType.UnitTests:
                    return ExecuteRunner<UnitTestsArgs, UnitTestsRunner>();
                case RunnerType.RunTests:
                    return ExecuteRunner<RunTestsArgs, RunTestsRunner>();
                case RunnerType.TestegatorTests:
                    return ExecuteRunner<TestegatorTestsArgs, TestegatorTestsRunner>();
                case RunnerType.AgentPrep:
                    return ExecuteRunner<AgentPrepArgs, AgentPrepRunner>();
                case RunnerType.AgentMaintenance:
                    return ExecuteRunner<AgentMaintenanceArgs, AgentMaintenanceRunner>();
                case RunnerType.Playground:
                    return ExecuteRunner<PlaygroundArgs, PlaygroundRunner>();
                case RunnerType.ParallelBuild:
                    return ExecuteRunner<ParallelBuildArgs, ParallelBuildRunner>();
                case RunnerType.BuildPendingChanges:
                    return ExecuteRunner<BuildPendingChangesArgs, BuildPendingChangesRunner>();
                case RunnerType.InsertToMtmDb:
                    return ExecuteRunner<InsertToMtmDbArgs, InsertToMtmDbRunner>();
                case RunnerType.InsertToMtm:
                    return ExecuteRunner<InsertToMtmArgs, InsertToMtmRunner>();
                case RunnerType.XmlToHtml:
                    return ExecuteRunner<XmlToHtmlArgs, XmlToHtmlRunner>();
                case RunnerType.SendEmail:
                    return ExecuteRunner<SendEmailArgs, SendEmailRunner>();
                case RunnerType.AddVersion:
                    return ExecuteRunner<AddVersionArgs, AddVersionRunner>();
                case RunnerType.DatabaseComparer:
                    return ExecuteRunner<DatabaseComparerArgs, DatabaseComparerRunner>();
                case RunnerType.Prepare3rdParty:
                    return ExecuteRunner<Prepare3RdPartyArgs, Prepare3rdPartyRunner>();
                case RunnerType.PrepareDevEnv:
                    return ExecuteRunner<PrepareDevEnvArgs, PrepareDevEnvRunner>();
                case RunnerType.CopyFiles:
                    return ExecuteRunner<CopyFilesArgs, CopyFilesRunner>();
                case RunnerType.ArchiveFolder:
                    return ExecuteRunner<ArchiveFolderArgs, ArchiveFolderRunner>();
                case RunnerType.Compile:
                    return ExecuteRunner<CompileArgs, CompileRunner>();
                case RunnerType.PermissionTestParser:
                    return ExecuteRunner<PermissionTestParserArgs, PermissionTestParserRunner>();
                case RunnerType.Sample:
                    return ExecuteRunner<SampleArgs, SampleRunner>();
                case RunnerType.PrepareVm:
                    return ExecuteRunner<PrepareVmArgs, PrepareVmRunner>();
                case RunnerType.FastQsConfig:
                    return ExecuteRunner<FastQsConfigArgs, FastQsConfigRunner>();
                case RunnerType.InstallationFlow:
                    return ExecuteRunner<InstallationFlowArgs, InstallationFlowRunner>();
                case RunnerType.BuildAnalyzer:
                    return ExecuteRunner<BuildAnalyzerArgs, BuildAnalyzerRunner>();
                case RunnerType.CanvasToScript:
                    return ExecuteRunner<CanvasToScriptArgs, CanvasToScriptRunner>();
                case RunnerType.BuildRetry:
                    return ExecuteRunner<BuildRetryArgs, BuildRetryRunner>();
                case RunnerType.TestStatistics:
                    return ExecuteRunner<TestStatisticsArgs, TestStatisticsRunner>();
                case RunnerType.AllBugs:
                    return ExecuteRunner<AllBugsArgs, AllBugsRunner>();
                case RunnerType.TfsDriverVersion:
                    return ExecuteRunner<TfsDriverVersionArgs, TfsDriverVersionRunner>();
                case RunnerType.BuildPerClassSplitter:
                    return ExecuteRunner<BuildPerClassSplitArgs, BuildPerClassSplitRunner>();
                case RunnerType.PvReport:
                    return ExecuteRunner<PvReportArgs, PvReportRunner>();
                case RunnerType.AutomationRegressionReporterRunner:
                    return ExecuteRunner<AutomationRegressionReporterArgs, AutomationRegressionReporterRunner>();
                case RunnerType.TestsOwnerFinderRunner:
                    return ExecuteRunner<TestsOwnerFinderArgs, TestsOwnerFinderRunner>();
                case RunnerType.TestsPipeline:
                    return ExecuteRunner<TestsPipelineArgs, TestsPipelineRunner>();
                case RunnerType.BugOpener:
                    return ExecuteRunner<BugOpenerArgs, BugOpenerRunner>();
                case RunnerType.TeamCityQueueCleaner:
                    return ExecuteRunner<TeamCityQueueCleanerArgs, TeamCityQueueCleaner>();
                case RunnerType.CopyServerToDrop:
                    return ExecuteRunner<CopyServerToDropArgs, CopyServerToDropRunner>();
                case RunnerType.Lazy:
                    return ExecuteRunner<LazyArgs, LazyRunner>();
                case RunnerType.Ding:
                    return ExecuteRunner<DingArgs, DingRunner>();
                case RunnerType.AsciiPreview:
                    return ExecuteRunner<AsciiPreviewArgs, AsciiPreviewRunner>();
                case RunnerType.Pitcher:
                    return ExecuteRunner<PitcherArgs, PitcherRunner>();
                case RunnerType.PitcherPush:
                    return ExecuteRunner<PitcherPushArgs, PitcherPushRunner>();
                case RunnerType.Karma:
                    return ExecuteRunner<KarmaArgs, KarmaRunner>();
                case RunnerType.QPM:
                    return ExecuteRunner<AlveZoArgs, AlveZoRunner>();
                default:
                    throw new ArgumentException("Invalid RunnerType: " + runnerType);
            }
        }

        /// <summary>
        /// Second parse of the command line into the runner's own args. TArgs must also implement
        /// IBuildInfo, so the same object carries both the options and the build settings. On
        /// TeamCity, the parsed values are printed before the run.
        /// </summary>
        private static ExitCode ExecuteRunner<TArgs, TRunner>()
            where TArgs : ICmdLineObject, IBuildInfo, new()
        {
            TArgs args;
            if (!ParseArgs(out args))
                return ExitCode.InvalidArgs;

            if (m_IsTeamCity)
                CreateLogger().Info(PrintHelper.PrintValues(args));

            return RunRunnerWithArgs<TArgs, TRunner>(args);
        }

        /// <summary>
        /// The runner instance comes from RunManager using the parsed args and the TRunner type. A
        /// false result from Execute maps to UnknownError.
        /// </summary>
        private static ExitCode RunRunnerWithArgs<TArgs, TRunner>(TArgs args)
            where TArgs : ICmdLineObject, IBuildInfo, new()
        {
            var runner = RunManager.GetRunner(args, typeof(TRunner));
            return Execute(runner) ? ExitCode.Success : ExitCode.UnknownError;
        }

        /// <summary>
        /// Returns true when the runner completes. A RaltaZaFailedException returns false locally
        /// after logging its reason. On TeamCity, it instead sets the build status to FAILURE with
        /// that reason and returns true, so the exit code stays Success. Other exceptions propagate
        /// to Main.
        /// </summary>
        private static bool Execute(IRunner runner)
        {
            try
            {
                runner.Execute();
            }
            catch (RaltaZaFailedException failedException)
            {
                if (!m_IsTeamCity)
                {
                    LogError(failedException.FailureReason);
                    return false;
                }

                var teamCityLogger = new TeamCityInteractLogger(m_IsTeamCity, CreateLogger(), new System.IO.Abstractions.FileSystem());
                teamCityLogger.ChangeBuildStatus("FAILURE", failedException.FailureReason);
            }

            return true;
        }

        /// <summary>
        /// Values written to Environment.ExitCode: 0 for success, -1 for any runtime failure, and
        /// -2 for rejected arguments or a help request.
        /// </summary>
        private enum ExitCode
        {
            Success = 0,
            UnknownError = -1,
            InvalidArgs = -2
        }
    }
}
