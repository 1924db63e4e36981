/*
 * Executes tests from assemblies given either as ITestAssemblyInfo objects or as plain paths,
 * returns an IList of IAssemblyTestResult, and can clear a results path; calls are marked for
 * LoggingInterceptor interception.
 */
using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Tests.Domain;

namespace RaltaZa.Blocks.Tests
{
    [Intercept("LoggingInterceptor")]
    public interface IMsTestExecutor
    {
        /// <summary>
        /// Every argument after ignoreMissingResultsFile is optional; this info-based overload has
        /// no testSettings parameter.
        /// </summary>
        IList<IAssemblyTestResult> Execute(IEnumerable<ITestAssemblyInfo> testAssemblyInfos, string testsResultsPath,
            string trxName, bool ignoreMissingResultsFile, string testCategory = null, string configurationName = null,
            string[] testMethods = null, bool useMemoryProfiler = false, Dictionary<string, string> environmentVariables = null);

        /// <summary>
        /// The path-based overload adds an optional testSettings, which defaults to null like the
        /// other optional arguments.
        /// </summary>
        IList<IAssemblyTestResult> Execute(IEnumerable<string> testAssemblies,
            string testsResultsPath, string trxName, bool ignoreMissingResultsFile, string testCategory = null,
            string configurationName = null, string[] testMethods = null, bool useMemoryProfiler = false,
            Dictionary<string, string> environmentVariables = null, string testSettings = null);
        
        /// <summary>
        /// Takes the same kind of testsResultsPath that both Execute overloads receive.
        /// </summary>
        void ClearResultsPath(string testsResultsPath);
    }
}
