/*
 * Decides whether a test class belongs in a run by comparing its test type with the one the filter
 * was built for.
 */
using System;
using ValraLor.Infrastructure.Common.Testegator;

namespace RaltaZa.Blocks.Tests
{
    public class TestClassFilterByTestegatorType : ITestClassFilter
    {
        private readonly TestegatorTestType m_TestegatorTestType;
        private readonly ITestegatorTypeExtractor m_TestegatorTypeExtractor;

        public TestClassFilterByTestegatorType(TestegatorTestType testegatorTestType, ITestegatorTypeExtractor testegatorTypeExtractor)
        {
            m_TestegatorTestType = testegatorTestType;
            m_TestegatorTypeExtractor = testegatorTypeExtractor;
        }

        /// <summary>
        /// The class's type is read through the extractor, which also inherits the type from base
        /// classes, so a subclass of a tagged class is matched too.
        /// </summary>
        public bool ShouldIncludeTestClass(Type testegatorTestClass)
        {
            if (m_TestegatorTestType == TestegatorTestType.None)
                return true; // If None, the test should be included in case assembly is specified

            TestegatorTestType testClassTestegatorTestType = m_TestegatorTypeExtractor.GetTestegatorType(testegatorTestClass);

            return testClassTestegatorTestType == m_TestegatorTestType;
        }
    }
}
