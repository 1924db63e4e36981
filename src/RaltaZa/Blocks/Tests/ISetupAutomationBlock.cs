/*
 * Runs an automation setup step, given the folder for test results.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Tests
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ISetupAutomationBlock
    {
        void Run(string testsResultsPath);
    }
}
