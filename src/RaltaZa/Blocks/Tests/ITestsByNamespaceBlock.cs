/*
 * Runs tests under the given namespaces in the given assemblies and category.
 */
using System.Collections.Generic;
using RaltaZa.Blocks.Tests.Domain;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Tests
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ITestsByNamespaceBlock
    {
        /// <summary>
        /// Returns a concrete List rather than the IList used by the by-class block.
        /// </summary>
        List<IAssemblyTestResult> Run(string testConfigurationName, string testsResultsPath, string[] testNamespaces, string[] testAssemblies, string testCategory, Dictionary<string, string> environmentVariables = null);
    }
}
