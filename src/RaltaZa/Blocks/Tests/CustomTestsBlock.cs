/*
 * Clears the results folder, reads the tests catalog, finds the catalog entry for each requested
 * project by file name, then hands those entries to the MSTest executor with the method and
 * category filters.
 */
using System;
using System.IO;
using System.Linq;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Tests
{
    /// <summary>
    /// Runs the test projects named (assembly file names without extension) from a tests catalog, with their configurations.
    /// </summary>
    public class CustomTestsBlock : ICustomTestsBlock
    {
        private readonly IMsTestExecutor m_MsTestExecutor;
        private readonly ITestsCatalogReader m_TestsCatalogReader;

        public CustomTestsBlock(IMsTestExecutor msTestExecutor, ITestsCatalogReader testsCatalogReader)
        {
            m_MsTestExecutor = msTestExecutor;
            m_TestsCatalogReader = testsCatalogReader;
        }

        public void Run(string testCatalog, string[] testProjects, string[] testMethod, string testCategory,
            string testsResultsPath)
        {
            m_MsTestExecutor.ClearResultsPath(testsResultsPath);

            var catalogTests = m_TestsCatalogReader.Read(testCatalog);
            // Matching ignores case and extension: project Core.Tests matches an entry whose path
            // is bin\Core.Tests.dll. When two entries share a name, the first one is used. A
            // project missing from the catalog throws before any test runs, but after the results
            // path has already been cleared.
            var testAssemblyInfos = testProjects.Select(project => catalogTests.FirstOrDefault(t =>
                    string.Equals(Path.GetFileNameWithoutExtension(t.Path), project, StringComparison.OrdinalIgnoreCase)) ??
                throw new RaltaZaFailedException(string.Format("Test project {0} is not in the tests catalog {1}", project, testCatalog)))
                .ToArray();

            m_MsTestExecutor.Execute(testAssemblyInfos, testsResultsPath, null, false, testCategory, null, testMethod);
        }
    }
}
