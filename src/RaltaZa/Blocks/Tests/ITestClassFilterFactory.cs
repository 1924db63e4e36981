/*
 * Builds the test class filter that matches a given Testegator test type.
 */
using ValraLor.Infrastructure.Common.Testegator;

namespace RaltaZa.Blocks.Tests
{
    public interface ITestClassFilterFactory
    {
        ITestClassFilter CreateTestClassFilter(TestegatorTestType testegatorTestType);
    }
}
