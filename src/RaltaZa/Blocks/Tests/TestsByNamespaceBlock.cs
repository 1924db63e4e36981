/*
 * Runs the tests of each requested namespace in order. The results folder is cleared once. For
 * each namespace, the retriever lists its test names using the build's binaries root, and the
 * chunk executer runs those names against every test assembly. All per-assembly results are
 * gathered into one list.
 */
using System.Collections.Generic;
using System.Linq;
using RaltaZa.Blocks.Tests.Domain;
using ValraLor.Infrastructure.Common.Helpers;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Tests
{
    public class TestsByNamespaceBlock : ITestsByNamespaceBlock
    {
        private readonly IBuildInfo m_BuildInfo;
        private readonly IMsTestByChunkExecuter m_MsTestByChunkExecuter;
        private readonly IMsTestExecutor m_MsTestExecutor;
        private readonly ITestsByNamespaceMethodsRetriever m_TestsByNamespaceMethodsRetriever;

        public TestsByNamespaceBlock(IMsTestExecutor msTestExecutor, IBuildInfo buildInfo, ITestsByNamespaceMethodsRetriever testsByNamespaceMethodsRetriever, IMsTestByChunkExecuter msTestByChunkExecuter)
        {
            m_MsTestExecutor = msTestExecutor;
            m_BuildInfo = buildInfo;
            m_TestsByNamespaceMethodsRetriever = testsByNamespaceMethodsRetriever;
            m_MsTestByChunkExecuter = msTestByChunkExecuter;
        }

        public List<IAssemblyTestResult> Run(string testConfigurationName, string testsResultsPath, string[] testNamespaces, string[] testAssemblies, string testCategory, Dictionary<string, string> environmentVariables = null)
        {
            // Clearing happens once, before the loop, so results from earlier namespaces stay in
            // the folder while later ones run.
            m_MsTestExecutor.ClearResultsPath(testsResultsPath);
            var testResults = new List<IAssemblyTestResult>();
            foreach (var testNamespace in testNamespaces)
            {
                // Each namespace is looked up on its own as a one-element array. A namespace
                // without tests throws before any of its tests run, but the earlier namespaces
                // have already executed.
                var testMethods = m_TestsByNamespaceMethodsRetriever.RetrieveTestMethods(testAssemblies,
                                                                                         m_BuildInfo.BinariesRoot,
                                                                                         testNamespace.AsArray());


                // Every assembly receives the namespace's whole name list, not only the names
                // found in that assembly. The literal 50, true and null arguments are passed
                // through as they are, and the results of all assemblies are flattened together.
                var assemblyTestResults = testAssemblies.SelectMany(a => m_MsTestByChunkExecuter.ExecuteTestsByChunks(a, testsResultsPath, testConfigurationName, testCategory, testMethods, 50, true, environmentVariables, null)).ToList();
                testResults.AddRange(assemblyTestResults);
            }

            return testResults;
        }
    }
}
