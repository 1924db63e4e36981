/*
 * Runs MSTest tests one test class at a time and gathers all assembly results into one list. It
 * clears the results folder and deploys the data-driven test databases once. Then, for each class
 * name, it asks the retriever for that class's test methods in the build binaries and hands them
 * to the executor.
 */
using System.Collections.Generic;
using RaltaZa.Blocks.Tests.Domain;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Tests
{
    public class TestsByClassBlock : ITestsByClassBlock
    {
        private readonly IMsTestExecutor m_MsTestExecutor;
        private readonly IBuildInfo m_BuildInfo;
        private readonly ITestsByClassMethodsRetriever m_TestsByClassMethodsRetriever;
        private readonly IDeployDataDrivenTestsDbsBlock m_DeployDataDrivenTestsDbsBlock;

        public TestsByClassBlock(IMsTestExecutor msTestExecutor, IBuildInfo buildInfo, ITestsByClassMethodsRetriever testsByClassMethodsRetriever, IDeployDataDrivenTestsDbsBlock deployDataDrivenTestsDbsBlock)
        {
            m_MsTestExecutor = msTestExecutor;
            m_BuildInfo = buildInfo;
            m_TestsByClassMethodsRetriever = testsByClassMethodsRetriever;
            m_DeployDataDrivenTestsDbsBlock = deployDataDrivenTestsDbsBlock;
        }

        /// <summary>
        /// Results follow the order of testClassNames. An empty array still clears the folder and
        /// deploys the databases, then returns an empty list. A null array throws when the loop
        /// starts, after those two steps.
        /// </summary>
        public IList<IAssemblyTestResult> Run(string testConfigurationName, string testsResultsPath, string[] testClassNames, string[] testAssemblies, string testCategory, bool ignoreMissingResultsFile = false,
            Dictionary<string, string> environmentVariables = null)
        {
            m_MsTestExecutor.ClearResultsPath(testsResultsPath);

            m_DeployDataDrivenTestsDbsBlock.Deploy();

            var result = new List<IAssemblyTestResult>();
            foreach (var testClassName in testClassNames)
            {
                string[] tests = m_TestsByClassMethodsRetriever.RetrieveTestMethods(testAssemblies, m_BuildInfo.BinariesRoot, new[] { testClassName });
                result.AddRange(m_MsTestExecutor.Execute(testAssemblies, testsResultsPath, testClassName, ignoreMissingResultsFile, testCategory, testConfigurationName, tests, environmentVariables: environmentVariables));
            }
            return result;
        }
    }
}
