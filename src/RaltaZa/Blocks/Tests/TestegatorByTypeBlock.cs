/*
 * Selects test methods by test type from each assembly and runs them in chunks. For each assembly
 * it loads the types, keeps the classes the filter accepts and extracts their test methods. It
 * then hands them to the chunk executor and concatenates the results of all assemblies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RaltaZa.Blocks.Tests.Domain;
using ValraLor.Infrastructure.Common.Testegator;
using System.IO;
namespace RaltaZa.Blocks.Tests
{
    public class TestegatorByTypeBlock : ITestegatorByTypeBlock
    {
        private readonly IAssemblyTypeLoader m_AssemblyTypeLoader;
        private readonly IMsTestByChunkExecuter m_MsTestByChunkExecuter;
        private readonly ITestClassFilterFactory m_TestClassFilterFactory;
        private readonly ITestMethodExtractor m_TestMethodExtractor;

        public TestegatorByTypeBlock(ITestClassFilterFactory testClassFilterFactory, IAssemblyTypeLoader assemblyTypeLoader,  ITestMethodExtractor testMethodExtractor, IMsTestByChunkExecuter msTestByChunkExecuter)
        {
            m_TestMethodExtractor = testMethodExtractor;
            m_MsTestByChunkExecuter = msTestByChunkExecuter;
            m_AssemblyTypeLoader = assemblyTypeLoader;
            m_TestClassFilterFactory = testClassFilterFactory;
        }

        public IList<IAssemblyTestResult> RunTestsByTestegatorTestTypeAndCategory(string testConfigurationName, string testsResultsPath, string[] testAssemblies,
                                                                                  string testCategory, TestegatorTestType testegatorTestType, string binariesRoot, int chunkSize, bool ignoreMissingResultsFile)
        {
            // One filter instance is built and reused for every assembly.
            ITestClassFilter testClassFilterByTestegatorType = m_TestClassFilterFactory.CreateTestClassFilter(testegatorTestType);
            // ToList forces every assembly to run now, in the given order, instead of when the
            // caller enumerates.
            return testAssemblies.SelectMany(testAssembly => ExecuteTestAssembly(testConfigurationName, testsResultsPath, testCategory, binariesRoot, testAssembly, testClassFilterByTestegatorType, chunkSize, ignoreMissingResultsFile)).ToList();
        }

        private IEnumerable<IAssemblyTestResult> ExecuteTestAssembly(string testConfigurationName, string testsResultsPath, string testCategory, string binariesRoot,
                                                                     string testAssembly, ITestClassFilter testClassFilterByTestegatorType, int chunkSize, bool ignoreMissingResultsFile)
        {
            // Assembly names are resolved relative to binariesRoot, so they are expected to be
            // file names rather than full paths.
            Type[] testegatorTestClasses = m_AssemblyTypeLoader.GetAssemblyTypes(Path.Combine(binariesRoot, testAssembly));
            // With type None the filter accepts every class, so every test method in the assembly
            // is extracted.
            var filteredTestegatorTestClasses = testegatorTestClasses.Where(testClassFilterByTestegatorType.ShouldIncludeTestClass).ToList();
            var testMethods = m_TestMethodExtractor.ExtractTestMethodsFromTestClass(filteredTestegatorTestClasses);

            // An assembly with no matching test methods is skipped without starting any test run.
            if (!testMethods.Any())
                return Enumerable.Empty<IAssemblyTestResult>();

            // Splitting into runs of at most chunkSize methods is left entirely to the chunk
            // executor.
            return m_MsTestByChunkExecuter.ExecuteTestsByChunks(testAssembly, testsResultsPath, testConfigurationName, testCategory, testMethods, chunkSize, ignoreMissingResultsFile);

        }
    }
}
