/*
 * Runs a test session under the solution's TestResults folder and returns every assembly result,
 * including reruns. It cleans the results folder, then picks one of three routes: selection by
 * test type with chunked runs, a plain run of whole assemblies, or runs by class and/or namespace.
 * Failed tests are then retried once and their results added to the same list.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using RaltaZa.Blocks.Tests.Domain;
using RaltaZa.Helpers.MsTest;
using RaltaZa.Runners;
using ValraLor.Infrastructure.Common.Helpers;
using ValraLor.Infrastructure.Common.Testegator;

namespace RaltaZa.Blocks.Tests
{
    public class RunTestsBlock : IRunTestsBlock
    {
        private readonly IBuildInfo m_BuildInfo;
        private readonly ITestsByClassBlock m_TestsByClassBlock;
        private readonly ITestsByNamespaceBlock m_TestsByNamespaceBlock;
        private readonly IMsTestExecutor m_MsTestExecutor;
        private readonly ITestegatorByTypeBlock m_TestegatorByTypeBlock;
        private readonly IResultsDirectoryPreparer m_ResultsDirectoryPreparer;
        private readonly IRetryTestExecutor m_RetryTestExecutor;

        public RunTestsBlock(IBuildInfo buildInfo, ITestsByClassBlock testsByClassBlock, ITestsByNamespaceBlock testsByNamespaceBlock,
                             IMsTestExecutor msTestExecutor, IFileSystem fileSystem, ITestegatorByTypeBlock testegatorByTypeBlock, IResultsDirectoryPreparer resultsDirectoryPreparer,
                             ITrxFileParser trxFileParser, IRetryTestExecutor retryTestExecutor)
        {
            m_BuildInfo = buildInfo;
            m_TestsByClassBlock = testsByClassBlock;
            m_TestsByNamespaceBlock = testsByNamespaceBlock;
            m_MsTestExecutor = msTestExecutor;
            m_TestegatorByTypeBlock = testegatorByTypeBlock;
            m_ResultsDirectoryPreparer = resultsDirectoryPreparer;
            m_RetryTestExecutor = retryTestExecutor;
        }

        public IList<IAssemblyTestResult> Run(string testConfigurationName, string[] testClassNames, string[] testNamespaces,
                                              string[] testAssemblies, string testCategory, TestegatorTestType testegatorTestType, int chunkSize, bool ignoreMissingResultsFile, Dictionary<string, string> environmentVariables = null)
        {
            // With no assemblies given, a single default scenarios assembly is used.
            if (testAssemblies.IsNullOrEmpty())
            {
                testAssemblies = new[] {"BRAVEBEX.Testing.Scenarios.dll"};
            }

            // Only the case where all three filters are set is rejected; any two of them may be
            // combined.
            if (!testClassNames.IsNullOrEmpty() && !testNamespaces.IsNullOrEmpty() && !testCategory.IsNullOrEmpty())
            {
                throw new RaltaZaFailedException("One cannot run tests by all the filters: ClassNames, namespaces and categories");
            }

            // One results folder is shared by every run below and by the retry pass.
            var testsResultsPath = Path.Combine(m_BuildInfo.SolutionRoot, "TestResults");

            // Remove the results xml path...
            m_MsTestExecutor.ClearResultsPath(testsResultsPath);

            // Clean the previous results directory
            m_ResultsDirectoryPreparer.PrepareResultsDirectory(testsResultsPath);

            IList<IAssemblyTestResult> testExecutionResult = new List<IAssemblyTestResult>();

            // The test-type route ignores class and namespace filters and is not given the
            // environment variables. chunkSize is used only on this route.
            if (testegatorTestType != TestegatorTestType.None)
            {
                testExecutionResult.AddRange(m_TestegatorByTypeBlock
                                                 .RunTestsByTestegatorTestTypeAndCategory(testConfigurationName, testsResultsPath,
                                                                                          testAssemblies, testCategory, testegatorTestType,
                                                                                          m_BuildInfo.BinariesRoot,
                                                                                          chunkSize, ignoreMissingResultsFile));
            }
            else
            {
                // If directly testing the whole assembly...
                if ((testClassNames == null || !testClassNames.Any()) &&
                    (testNamespaces == null || !testNamespaces.Any()))
                {
                    testExecutionResult.AddRange(m_MsTestExecutor.Execute(testAssemblies, testsResultsPath, testConfigurationName, ignoreMissingResultsFile, testCategory, environmentVariables: environmentVariables));
                }
                else
                {
                    // Test by specific class names
                    if (testClassNames != null && testClassNames.Any())
                    {
                        testExecutionResult.AddRange(m_TestsByClassBlock.Run(testConfigurationName, testsResultsPath, testClassNames, testAssemblies, testCategory, ignoreMissingResultsFile, environmentVariables));
                    }

                    // Test by specific namespaces
                    if (testNamespaces != null && testNamespaces.Any())
                    {
                        // The namespace runner is not passed ignoreMissingResultsFile.
                        testExecutionResult.AddRange(m_TestsByNamespaceBlock.Run(testConfigurationName, testsResultsPath, testNamespaces, testAssemblies, testCategory, environmentVariables));
                    }
                }
            }

            // The retry reads this same list, so rerun results appear next to the original failed
            // results rather than replacing them.
            testExecutionResult.AddRange(m_RetryTestExecutor.RetryAssemblyTestResults(testConfigurationName, testCategory, testExecutionResult, testsResultsPath, ignoreMissingResultsFile, environmentVariables));

            return testExecutionResult;
        }
    }
}
