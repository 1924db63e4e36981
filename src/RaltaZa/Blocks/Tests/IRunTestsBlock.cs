/*
 * Runs tests picked by configuration, class, namespace, assembly, category and Testegator type,
 * and returns a list of results, one kind per test assembly.
 */
using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Tests.Domain;
using ValraLor.Infrastructure.Common.Testegator;

namespace RaltaZa.Blocks.Tests
{
    /// <summary>
    /// Calls go through the interceptor registered as LoggingInterceptor when interface
    /// interception is enabled.
    /// </summary>
    [InterceptAttribute("LoggingInterceptor")]
    public interface IRunTestsBlock
    {
        IList<IAssemblyTestResult> Run(string testConfigurationName, string[] testClassNames, string[] testNamespaces, string[] testAssemblies, string testCategory, TestegatorTestType testegatorTestType, int chunkSize, bool ignoreMissingResultsFile, Dictionary<string, string> environmentVariables=null);
    }
}
