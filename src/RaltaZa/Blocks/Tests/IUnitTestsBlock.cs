/*
 * Runs unit tests, given the path for test results output.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Tests
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface IUnitTestsBlock
    {
        void Run(string testsResultsPath);
    }
}
