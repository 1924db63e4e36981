using System.IO;
using System.Linq;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Tests
{
    /// <summary>
    /// Runs the setup automation tests of the catalog Testing\SetupAutomation\SetupAutomationTestsCatalog.xml with MSTest,
    /// as UnitTestsBlock runs the unit tests; the trx files are left in the results path.
    /// </summary>
    public class SetupAutomationBlock : ISetupAutomationBlock
    {
        private readonly IMsTestExecutor m_MsTestExecutor;
        private readonly ITestsCatalogReader m_TestsCatalogReader;
        private readonly IBuildInfo m_BuildInfo;

        public SetupAutomationBlock(IMsTestExecutor msTestExecutor, ITestsCatalogReader testsCatalogReader, IBuildInfo buildInfo)
        {
            m_MsTestExecutor = msTestExecutor;
            m_TestsCatalogReader = testsCatalogReader;
            m_BuildInfo = buildInfo;
        }

        public void Run(string testsResultsPath)
        {
            m_MsTestExecutor.ClearResultsPath(testsResultsPath);

            var path = Path.Combine(m_BuildInfo.SolutionRoot, @"Testing\SetupAutomation\SetupAutomationTestsCatalog.xml");
            var testAssemblies = m_TestsCatalogReader.Read(path).Select(x => x.Path).ToArray();

            m_MsTestExecutor.Execute(testAssemblies, testsResultsPath, null, false);
        }
    }
}
