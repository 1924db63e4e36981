/*
 * Runs the setup automation tests and records their results: the version is read first, the tests
 * write results into UnitTestResults under the solution root, and those results are then inserted
 * together with that version and the TFS root.
 */
using System.IO;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Tests;
using RaltaZa.Blocks.Tests.Mtm;
using RaltaZa.Helpers;

namespace RaltaZa.Runners.SetupAutomation
{
    [Intercept("LoggingInterceptor")]
    public class SetupAutomationRunner : IRunner
    {
        private readonly ISetupAutomationArgs m_Args;
        private readonly ISetupAutomationBlock m_SetupAutomationBlock;
        private readonly IInsertTestResultsToMtmDbBlock m_InsertTestResultsToMtmDbBlock;
        private readonly IVersionHelper m_VersionHelper;

        public SetupAutomationRunner(ISetupAutomationArgs args, 
            ISetupAutomationBlock setupAutomationBlock, 
            IInsertTestResultsToMtmDbBlock insertTestResultsToMtmDbBlock,
            IVersionHelper versionHelper)
        {
            m_Args = args;
            m_SetupAutomationBlock = setupAutomationBlock;
            m_InsertTestResultsToMtmDbBlock = insertTestResultsToMtmDbBlock;
            m_VersionHelper = versionHelper;
        }

        public void Execute()
        {
            // Reading the version before the run means a failure here stops the runner before any
            // test starts.
            var version = m_VersionHelper.ReadFileVersionFromDll(m_Args.BuildInfoCsPath);
            m_SetupAutomationBlock.Run(TestsResultsPath);
            m_InsertTestResultsToMtmDbBlock.InsertResults(version, TestsResultsPath, m_Args.TfsRoot, false);
        }

        public string Name
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Shared by the run and the insert so results are read where they were written; root
        /// C:\Src gives C:\Src\UnitTestResults.
        /// </summary>
        private string TestsResultsPath
        {
            get
            {
                return Path.Combine(m_Args.SolutionRoot, "UnitTestResults");
            }
        }
    }
}
