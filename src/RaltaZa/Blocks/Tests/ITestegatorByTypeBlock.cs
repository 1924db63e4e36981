/*
 * Runs tests from the given assemblies, filtered by category and Testegator test type, given a
 * results path and binaries root, and returns a list of assembly results.
 */
using System.Collections.Generic;
using ValraLor.Infrastructure.Common.Testegator;
using RaltaZa.Blocks.Tests.Domain;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Tests
{
    /// <summary>
    /// Named interceptor LoggingInterceptor wraps calls when the container enables interface
    /// interception.
    /// </summary>
    [InterceptAttribute("LoggingInterceptor")]
    public interface ITestegatorByTypeBlock
    {
        /// <summary>
        /// chunkSize and ignoreMissingResultsFile have no defaults here, so every caller must
        /// supply both.
        /// </summary>
        IList<IAssemblyTestResult> RunTestsByTestegatorTestTypeAndCategory(string testConfigurationName, string testsResultsPath,
                                                                           string[] testAssemblies,
                                                                           string testCategory,
                                                                           TestegatorTestType testegatorTestType,
                                                                           string binariesRoot, int chunkSize, bool ignoreMissingResultsFile);
    }
}
