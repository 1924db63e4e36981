/*
 * Runs a selected set of integration tests and records their outcome. Execute refreshes the TFS
 * workspaces, reads a file version from the assembly named by the arguments, and runs the
 * requested projects, methods and category against a fixed catalog under the solution root. It
 * then inserts the results folder into the MTM database under that version and the TFS root. The
 * results folder is the same path in the run and insert steps, so the insert reads what the run
 * wrote.
 */
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Tests;
using RaltaZa.Blocks.Tests.Mtm;
using RaltaZa.Helpers;
using RaltaZa.Helpers.TeamFoundation;
using System.IO;

namespace RaltaZa.Runners.CustomTests
{
    [Intercept("LoggingInterceptor")]
    public class CustomTestsRunner : IRunner
    {
        private readonly ICustomTestsArgs m_Args;
        private readonly ITfsWorkspacesRefresh m_TfsWorkspacesRefresh;
        private readonly IVersionHelper m_VersionHelper;
        private readonly ICustomTestsBlock m_CustomTestsBlock;
        private readonly IInsertTestResultsToMtmDbBlock m_InsertTestResultsToMtmDbBlock;
        private string m_TfsRoot;

        public CustomTestsRunner(ITfsWorkspacesRefresh tfsWorkspacesRefresh, ICustomTestsArgs args,
            IVersionHelper versionHelper, ICustomTestsBlock customTestsBlock,
            IInsertTestResultsToMtmDbBlock insertTestResultsToMtmDbBlock)
        {
            m_Args = args;
            m_TfsWorkspacesRefresh = tfsWorkspacesRefresh;
            m_VersionHelper = versionHelper;
            m_CustomTestsBlock = customTestsBlock;
            m_InsertTestResultsToMtmDbBlock = insertTestResultsToMtmDbBlock;
            // The TFS root is copied from the arguments once at construction, so Execute uses the
            // value the arguments held at that time.
            TfsRoot = args.TfsRoot;
        }

        public void Execute()
        {
            m_TfsWorkspacesRefresh.Run();
            // The version is read before the tests run and is passed only to the insert step.
            var version = m_VersionHelper.ReadFileVersionFromDll(m_Args.PathToVersionAssembly);
            m_CustomTestsBlock.Run(TestCatalog, m_Args.TestProjects, m_Args.TestMethod, m_Args.TestCategory,
                TestsResultsPath);
            m_InsertTestResultsToMtmDbBlock.InsertResults(version, TestsResultsPath, TfsRoot, false);
        }

        public string Name
        {
            get { return GetType().Name; }
        }

        private string TfsRoot
        {
            get { return m_TfsRoot; }
            set { m_TfsRoot = value; }
        }

        /// <summary>
        /// For example, a SolutionRoot of C:\src gives
        /// C:\src\Testing\IntegrationTests\BuildTestsCatalog.xml.
        /// </summary>
        private string TestCatalog
        {
            get { return Path.Combine(m_Args.SolutionRoot, "Testing", "IntegrationTests", "BuildTestsCatalog.xml"); }
        }

        /// <summary>
        /// For example, C:\src gives C:\src\UnitTestResults. Both Execute calls compute it the same
        /// way.
        /// </summary>
        private string TestsResultsPath
        {
            get { return Path.Combine(m_Args.SolutionRoot, "UnitTestResults"); }
        }
    }
}
