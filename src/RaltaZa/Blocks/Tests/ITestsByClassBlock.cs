/*
 * Runs tests of the named classes in the given assemblies and category, and returns a list of
 * assembly results.
 */
using System.Collections.Generic;
using RaltaZa.Blocks.Tests.Domain;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Tests
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ITestsByClassBlock
    {
        /// <summary>
        /// ignoreMissingResultsFile defaults to false and environmentVariables to null, so both may
        /// be omitted.
        /// </summary>
        IList<IAssemblyTestResult> Run(string testConfigurationName, string testsResultsPath, string[] testClassNames, string[] testAssemblies, string testCategory, bool ignoreMissingResultsFile = false, Dictionary<string, string> environmentVariables = null);
    }
}
