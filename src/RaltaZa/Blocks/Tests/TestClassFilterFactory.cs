/*
 * Builds test-type filters that all share the single extractor injected here.
 */
using ValraLor.Infrastructure.Common.Testegator;

namespace RaltaZa.Blocks.Tests
{
    public class TestClassFilterFactory : ITestClassFilterFactory
    {
        private readonly ITestegatorTypeExtractor m_TestegatorTypeExtractor;

        public TestClassFilterFactory(ITestegatorTypeExtractor testegatorTypeExtractor)
        {
            m_TestegatorTypeExtractor = testegatorTypeExtractor;
        }

        /// <summary>
        /// A new filter is created on every call and keeps the requested type for its whole
        /// lifetime.
        /// </summary>
        public ITestClassFilter CreateTestClassFilter(TestegatorTestType testegatorTestType)
        {
            return new TestClassFilterByTestegatorType(testegatorTestType, m_TestegatorTypeExtractor);
        }
    }
}
