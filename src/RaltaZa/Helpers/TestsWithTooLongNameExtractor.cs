/*
 * Lists every public instance method marked as a test method in the test classes that the class
 * retriever returns for an assembly, using a filter built for the All test type. No length check
 * happens here; the validator filters the list by name length.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Castle.Core.Internal;

using Microsoft.VisualStudio.TestTools.UnitTesting;
using RaltaZa.Blocks.Tests;
using RaltaZa.Runners.BuildPerClassCopier;

namespace RaltaZa.Helpers
{
    public class TestsWithTooLongNameExtractor : ITestsWithTooLongNameExtractor
    {
        private readonly IAssemblyTestClassesRetriever m_AssemblyTestClassesRetriever;

        private readonly ITestClassFilterFactory m_TestClassFilterFactory;

        public TestsWithTooLongNameExtractor(IAssemblyTestClassesRetriever assemblyTestClassesRetriever, ITestClassFilterFactory testClassFilterFactory)
        {
            this.m_AssemblyTestClassesRetriever = assemblyTestClassesRetriever;
            this.m_TestClassFilterFactory = testClassFilterFactory;
        }

        public IList<MethodInfo> GetTestsWithTooLongNames(string assemblyPath)
        {
            var testClassFilter = this.m_TestClassFilterFactory.CreateTestClassFilter(ValraLor.Infrastructure.Common.Testegator.TestegatorTestType.All);

            // Ignored tests are not excluded here, unlike in TestClassAttributesRetriever.
            return this.m_AssemblyTestClassesRetriever.RetrieveTestClasses(assemblyPath, testClassFilter)
                .SelectMany(c => c.GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.HasAttribute<TestMethodAttribute>()))
                .ToList();
        }
    }
}
