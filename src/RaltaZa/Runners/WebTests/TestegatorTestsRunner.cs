/*
 * Runs a configured set of tests and records their results. It refreshes TFS workspaces, opens a
 * database cleanup scope, and runs the tests with the parsed arguments and environment variables.
 * It then reads the file version of ValraLor.Infrastructure.Common.dll from the binaries root and
 * imports every result file into MTM under that version. Calls made through the container proxy
 * are logged by LoggingInterceptor.
 */
using System.IO;
using System.Linq;
using RaltaZa.Blocks.Agent;
using RaltaZa.Blocks.Agent.ScreenResolution;
using RaltaZa.Blocks.Tests;
using RaltaZa.Blocks.Tests.Domain;
using RaltaZa.Blocks.Tests.Mtm;
using RaltaZa.Logging;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Helpers;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Helpers.TeamFoundation;

namespace RaltaZa.Runners.WebTests
{
	/// <summary>
	/// Example:
	/// RaltaZa.exe "runner=TestegatorTestsRunner" "solutionroot=$/TP.Stash/source/products/tp" buildflavor=debug "tfsroot=$/TP.Stash" "testclassnames=SqlManagerTests|TpDB" "testassemblies=*.Tests.SqlServer.dll" "testnamespaces=Valralor.Tests.SqlServer"
	/// </summary>
	[Intercept(LoggingInterceptor.InterceptorName)]
	public class TestegatorTestsRunner : IRunner
	{
		private readonly ITestegatorTestsArgs m_Args;
		private readonly ICleanTestsDbsBlock m_CleanTestsDbsBlock;
		private readonly IRunTestsBlock m_RunTestsBlock;
		private readonly ITestResultFilesImporterToMtm m_TestResultFilesImporterToMtm;
		private readonly IVerifyScreenResolutionBlock m_VerifyScreenResolutionBlock;
		private readonly IFixScreenResolutionBlock m_FixScreenResolutionBlock;
		private readonly IInfraAlertEmailSender m_InfraAlertEmailSender;
		private readonly IRemoteTcFactory m_RemoteTcFactory;
		private readonly IRaltaZaLogger m_Logger;
		private readonly IAutoFixScreenResolutionBlock m_AutoFixScreenResolutionBlock;
		private readonly ITfsWorkspacesRefresh m_TfsWorkspacesRefresh;
		private readonly IVersionHelper m_VersionHelper;
		private readonly ITeamCityLocalTcFactory m_LocalTcFactory;
		private readonly ISetEnvironmentVariableBlock m_SetEnvironmentVariableBlock;

		public TestegatorTestsRunner(
			ITestegatorTestsArgs args, 
			IRunTestsBlock runTestsBlock, 
			IVersionHelper versionHelper, 
			ITfsWorkspacesRefresh tfsWorkspacesRefresh, 
			ICleanTestsDbsBlock cleanTestsDbsBlock, 
			ITestResultFilesImporterToMtm testResultFilesImporterToMtm, 
			IVerifyScreenResolutionBlock verifyScreenResolutionBlock, 
			IFixScreenResolutionBlock fixScreenResolutionBlock, 
			IInfraAlertEmailSender infraAlertEmailSender,
			IRemoteTcFactory remoteTcFactory, 
			IRaltaZaLogger logger, 
			IAutoFixScreenResolutionBlock autoFixScreenResolutionBlock, 
			ITeamCityLocalTcFactory localTcFactory, 
			ISetEnvironmentVariableBlock setEnvironmentVariableBlock)
		{
			m_Args = args;
			m_RunTestsBlock = runTestsBlock;
			m_TfsWorkspacesRefresh = tfsWorkspacesRefresh;
			m_CleanTestsDbsBlock = cleanTestsDbsBlock;
			m_TestResultFilesImporterToMtm = testResultFilesImporterToMtm;
			m_VerifyScreenResolutionBlock = verifyScreenResolutionBlock;
			m_FixScreenResolutionBlock = fixScreenResolutionBlock;
			m_InfraAlertEmailSender = infraAlertEmailSender;
			m_RemoteTcFactory = remoteTcFactory;
			m_Logger = logger;
			m_AutoFixScreenResolutionBlock = autoFixScreenResolutionBlock;
			m_LocalTcFactory = localTcFactory;
			m_SetEnvironmentVariableBlock = setEnvironmentVariableBlock;
			m_VersionHelper = versionHelper;
		}

		/// <summary>
		/// Steps run strictly in order. A failure in the workspace refresh happens before any
		/// cleanup scope exists. A failure in the run, the version read or the import still
		/// disposes the scope.
		/// </summary>
		public void Execute()
		{
			m_TfsWorkspacesRefresh.Run();

			// The import happens inside the scope, so whatever the scope does on dispose runs only
			// after the results have been imported or an exception has been thrown.
			using (var cleanupScope = m_CleanTestsDbsBlock.CreateCleanupScope(m_Args.DropDatabasesOnSuccess))
			{
				var results = m_RunTestsBlock.Run(m_Args.TestConfigurationName, m_Args.TestClassNames, m_Args.TestNamespaces, m_Args.TestAssemblies, m_Args.TestCategory, m_Args.TestegatorTestType, m_Args.ChunkSize, m_Args.IgnoreMissingResultsFile, m_SetEnvironmentVariableBlock.Parse(m_Args.EnvironmentVariables));
				// BinariesRoot comes from the BuildArgsAndInfo base, not from an option declared
				// on the args class.
				var currentVersion = m_VersionHelper.ReadFileVersionFromDll(Path.Combine(m_Args.BinariesRoot, "ValraLor.Infrastructure.Common.dll"));
				// Keeps one path per result, in the order the run block returned them.
				var resultsFilesPaths = results.Select(r => r.ResultsFilePath).ToArray();

				// The TFS root and the version read above are passed through with a fixed false
				// flag.
				m_TestResultFilesImporterToMtm.ImportTestResultsFilesToMtm(currentVersion, m_Args.TfsRoot, false, resultsFilesPaths);
			}
		}

		public string Name
		{
			get { return GetType().Name; }
		}
	}
}
