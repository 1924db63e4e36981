/*
 * Reruns the failed tests from earlier results once, each failed test on its own, by reading each
 * results (.trx) file and passing every failure back to the MsTest executor.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using RaltaZa.Blocks.Tests.Domain;
using RaltaZa.Helpers.MsTest;
using RaltaZa.Helpers.MsTest.Domain;
using ValraLor.Infrastructure.Common.Helpers;

namespace RaltaZa.Blocks.Tests
{
    public class RetryTestExecutor : IRetryTestExecutor
    {
        private readonly IFileSystem m_FileSystem;
        private readonly IMsTestExecutor m_MsTestExecutor;
        private readonly ITrxFileParser m_TrxFileParser;

        public RetryTestExecutor(ITrxFileParser trxFileParser, IMsTestExecutor msTestExecutor, IFileSystem fileSystem)
        {
            m_TrxFileParser = trxFileParser;
            m_MsTestExecutor = msTestExecutor;
            m_FileSystem = fileSystem;
        }

        /// <summary>
        /// Assemblies whose results file does not exist are skipped. For each failed test one run
        /// is started, named after the test and filtered to "ClassName.TestName" (class C and test
        /// T give "C.T"). Only the rerun results are returned, and the caller appends them to the
        /// original ones.
        /// </summary>
        public List<IAssemblyTestResult> RetryAssemblyTestResults(string testConfigurationName, string testCategory, IList<IAssemblyTestResult> assemblyTestResults, string testsResultsPath, bool ignoreMissingResultsFile, Dictionary<string, string> environmentVariables = null)
        {
            return assemblyTestResults
                .Where(a => m_FileSystem.File.Exists(a.ResultsFilePath))
                .SelectMany(r => m_TrxFileParser.Parse(r.ResultsFilePath))
                .Where(t => t.IsFailed())
                .SelectMany(s =>
                            m_MsTestExecutor.Execute(testAssemblies: s.AssemblyName.AsArray(), testsResultsPath: testsResultsPath, trxName: s.TestName,
                                                     ignoreMissingResultsFile: ignoreMissingResultsFile, testCategory: testCategory, configurationName: testConfigurationName,
                                                     testMethods: (s.ClassName + "." + s.TestName).AsArray(), environmentVariables: environmentVariables))
                .ToList();
        }
    }
}
