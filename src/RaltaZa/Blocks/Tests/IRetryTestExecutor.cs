/*
 * RetryAssemblyTestResults takes earlier IAssemblyTestResult items with a configuration, a
 * category and a results path, and returns a List; environment variables default to null.
 */
using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Tests.Domain;

namespace RaltaZa.Blocks.Tests
{
    [Intercept("LoggingInterceptor")]
    public interface IRetryTestExecutor
    {
        List<IAssemblyTestResult> RetryAssemblyTestResults(string testConfigurationName,
            string testCategory, IList<IAssemblyTestResult> assemblyTestResults, string testsResultsPath,
            bool ignoreMissingResultsFile, Dictionary<string, string> environmentVariables = null);
    }
}
