/*
 * ExecuteTestsByChunks takes one test assembly, a chunkSize, a configuration, a category, method
 * names and an ignoreMissingResultsFile flag, and returns IAssemblyTestResult items; environment
 * variables and test settings default to null.
 */
using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Tests.Domain;

namespace RaltaZa.Blocks.Tests
{
    [Intercept("LoggingInterceptor")]
    public interface IMsTestByChunkExecuter
    {
        IEnumerable<IAssemblyTestResult> ExecuteTestsByChunks(string testAssembly,
            string testsResultsPath, string testConfigurationName, string testCategory, string[] testMethodNames,
            int chunkSize, bool ignoreMissingResultsFile, Dictionary<string, string> environmentVariables = null, string testSettings = null);
    }
}
