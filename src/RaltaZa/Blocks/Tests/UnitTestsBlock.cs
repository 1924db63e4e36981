/*
 * Runs the build's unit tests. It empties the results folder, reads the assembly list from a fixed
 * catalog file under the solution root, and executes each assembly through the MSTest executor
 * with a default .trx name and ignoreMissingResultsFile off; the returned results are discarded.
 */
using System.IO;
using System.Linq;
using RaltaZa.Helpers;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Tests
{
    public class UnitTestsBlock : IUnitTestsBlock
    {
        private readonly IMsTestExecutor m_MsTestExecutor;
        private readonly ITestsCatalogReader m_TestsCatalogReader;
        private readonly IBuildInfo m_BuildInfo;

        public UnitTestsBlock(IMsTestExecutor msTestExecutor, 
            ITestsCatalogReader testsCatalogReader,
            IBuildInfo buildInfo)
        {
            m_MsTestExecutor = msTestExecutor;
            m_TestsCatalogReader = testsCatalogReader;
            m_BuildInfo = buildInfo;
        }

        public void Run(string testsResultsPath)
        {
            m_MsTestExecutor.ClearResultsPath(testsResultsPath);

            var path = Path.Combine(m_BuildInfo.SolutionRoot, @"Testing\UnitTests\BuildTestsCatalog.xml");
            
            ITestAssemblyInfo[] unitTests = m_TestsCatalogReader.Read(path);

            // Only the paths are passed on, so the string overload is used. Any
            // ConfigurationCatalogPath on the entries is not read here, and each assembly runs
            // once without a configuration.
            var testAssemblies = unitTests.Select(x => x.Path).ToArray();
            
            m_MsTestExecutor.Execute(testAssemblies, testsResultsPath, null, false);
        }
    }
}
