/*
 * Runs the unit tests after refreshing the TFS workspaces. The unit tests block writes its results
 * under the solution root. The order matters: the refresh completes before any test runs.
 */
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Tests;
using RaltaZa.Helpers.TeamFoundation;
using System.IO;

namespace RaltaZa.Runners.UnitTests
{
    [Intercept("LoggingInterceptor")]
    public class UnitTestsRunner : IRunner
    {
        private readonly IUnitTestsArgs m_Args;
        private readonly ITfsWorkspacesRefresh m_TfsWorkspacesRefresh;
        private readonly IUnitTestsBlock m_UnitTestsBlock;

        public UnitTestsRunner(IUnitTestsArgs args, IUnitTestsBlock unitTestsBlock, ITfsWorkspacesRefresh tfsWorkspacesRefresh)
        {
            m_Args = args;
            m_TfsWorkspacesRefresh = tfsWorkspacesRefresh;
            m_UnitTestsBlock = unitTestsBlock;
        }

        public void Execute()
        {
            m_TfsWorkspacesRefresh.Run();
            m_UnitTestsBlock.Run(TestsResultsPath);
        }

        public string Name
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// For example, a SolutionRoot of C:\src gives
        /// C:\src\Testing\UnitTests\BuildTestsCatalog.xml, because the second argument already
        /// contains the nested folders.
        /// </summary>
        public string TestCatalog
        {
            get { return Path.Combine(m_Args.SolutionRoot, @"Testing\UnitTests\BuildTestsCatalog.xml"); }
        }

        /// <summary>
        /// For example, C:\src gives C:\src\UnitTestResults.
        /// </summary>
        private string TestsResultsPath
        {
            get { return Path.Combine(m_Args.SolutionRoot, "UnitTestResults"); }
        }
    }
}
