/*
 * Re-runs a list of previously recorded test results and returns the freshly parsed results.
 * RunTests groups the entities by assembly and class, and each group goes through
 * ExecuteTestsByChunks. That method hands the group to the chunked executer, publishes each
 * chunk's process output, process error and log file as TeamCity artifacts, and logs a warning for
 * any nonzero exit code. Back in RunTests, chunks whose results file exists on disk are parsed
 * with the trx parser and flattened into one list. A failing exit code never stops the run; it
 * only produces a warning.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using MoreLinq;
using RaltaZa.Blocks.Tests;
using RaltaZa.Helpers.MsTest;
using RaltaZa.Helpers.MsTest.Domain;
using RaltaZa.Logging;

namespace RaltaZa.Blocks.BuildAnalysis
{
    public class TestRepeatableExecuter : ITestRepeatableExecuter
    {
        private readonly IMsTestByChunkExecuter m_TestByChunkExecuter;
        private readonly ITrxFileParser m_TrxFileParser;
        private readonly ITeamCityInteractLogger m_TeamCityInteractLogger;
        private readonly IFileSystem m_FileSystem;
        private readonly IRaltaZaLogger m_RaltaZaLogger;

        public TestRepeatableExecuter(
            ITrxFileParser trxFileParser, 
            IMsTestByChunkExecuter testByChunkExecuter,
            ITeamCityInteractLogger teamCityInteractLogger, 
            IFileSystem fileSystem,
            IRaltaZaLogger raltaZaLogger)
        {
            m_TrxFileParser = trxFileParser;
            m_TestByChunkExecuter = testByChunkExecuter;
            m_TeamCityInteractLogger = teamCityInteractLogger;
            m_FileSystem = fileSystem;
            m_RaltaZaLogger = raltaZaLogger;
        }

        public IList<ITrxEntity> RunTests(IList<ITrxEntity> testResultsToExecute, string testsResultsPath)
        {
            // Grouping depends on AssemblyClass value equality, so entities sharing all three
            // names land in one group. The existence check skips chunks that wrote no results
            // file, so the parser is only called on real paths. The outer SelectMany is lazy, and
            // ToList is what actually triggers execution group by group.
            return testResultsToExecute.GroupBy(r => new AssemblyClass(r.AssemblyName, r.ClassName, r.FullClassName))
                                  .SelectMany(
                                      a => ExecuteTestsByChunks(testsResultsPath, a)
                                            .Where(
                                                        b => m_FileSystem.File.Exists(b.ResultsFilePath))
                                            .SelectMany(r => m_TrxFileParser.Parse(r.ResultsFilePath)))
                                  .ToList();
        }

        private IEnumerable<Blocks.Tests.Domain.IAssemblyTestResult> ExecuteTestsByChunks(string testsResultsPath, IGrouping<AssemblyClass, ITrxEntity> testResultsPerAssemblyClass)
        {
            // The method names are qualified with the group's full class name, and the count
            // passed is the number of entities in the group. The inner ToList runs the chunks
            // once, so publishing and validation below see the same materialised results that are
            // returned.
            var assemblyTestResults = m_TestByChunkExecuter.ExecuteTestsByChunks(testResultsPerAssemblyClass.Key.AssemblyName, 
                                                                    testsResultsPath, 
                                                                    testResultsPerAssemblyClass.Key.ClassName, 
                                                                    string.Empty, 
                                                                    CreateTestMethodNames(testResultsPerAssemblyClass), 
                                                                    testResultsPerAssemblyClass.Count(), 
                                                                    true,
                                                                    null,
                                                                    null)
                                                                    .ToList();

            // Publishing happens before validation, so output and log artifacts are available even
            // for chunks with a nonzero exit code.
            assemblyTestResults.ForEach(result => PublishAssemblyTestResult(result, testsResultsPath));
            ValidateAssemblyTestsResultSuccessful(assemblyTestResults);

            return assemblyTestResults;
        }

        /// <summary>
        /// Only logs; it never throws. Callers still get all results, including those of chunks
        /// that failed.
        /// </summary>
        private void ValidateAssemblyTestsResultSuccessful(List<Blocks.Tests.Domain.IAssemblyTestResult> assemblyTestResults)
        {
            assemblyTestResults.Where(a => a.ExitCode != 0)
                .ForEach(
                    a => m_RaltaZaLogger.Warn("MSTest.exe exited with exit code {0} when executing tests in assembly {1}", a.ExitCode, a.TestAssemblyPath));
        }

        private void PublishAssemblyTestResult(Blocks.Tests.Domain.IAssemblyTestResult assemblyTestResult, string testsResultsPath)
        {
            PublishContent(testsResultsPath, "ProcessOutput", assemblyTestResult.ProcessOutput);
            PublishContent(testsResultsPath, "ProcessError", assemblyTestResult.ProcessError);
            m_TeamCityInteractLogger.PublishArtifacts(assemblyTestResult.LogFilePath);
        }

        /// <summary>
        /// Each call writes to a new file, so the output and error texts of every chunk in the same
        /// directory are kept side by side rather than overwritten.
        /// </summary>
        private void PublishContent(string testsResultsPath, string filePrefix, string content)
        {
            var filePath = GetNewFilePath(testsResultsPath, filePrefix);
            m_FileSystem.File.WriteAllText(filePath, content);
            m_TeamCityInteractLogger.PublishArtifacts(filePath);
        }

        private string GetNewFilePath(string testsResultsPath, string filePrefix)
        {
            // Example: a random name such as "k3x9q2ab.zyw" loses its extension, giving
            // "ProcessOutput_k3x9q2ab", and then becomes "ProcessOutput_k3x9q2ab.txt" under
            // testsResultsPath.
            var fileName = filePrefix + "_" + m_FileSystem.Path.GetFileNameWithoutExtension(m_FileSystem.Path.GetRandomFileName());
            return m_FileSystem.Path.Combine(testsResultsPath, m_FileSystem.Path.ChangeExtension(fileName, ".txt"));
        }

        private static string[] CreateTestMethodNames(IGrouping<AssemblyClass, ITrxEntity> testsGroupedByClass)
        {
            // The name is built from the group key's FullClassName plus each entity's TestName.
            // For example, "Acme.Web.LoginTests" with "Succeeds" gives
            // "Acme.Web.LoginTests.Succeeds".
            return testsGroupedByClass.Select(b => string.Format("{0}.{1}", testsGroupedByClass.Key.FullClassName, b.TestName))
                                      .ToArray();
        }

        /// <summary>
        /// Immutable grouping key whose equality and hash cover all three names, so GroupBy can
        /// treat separately created keys as the same group.
        /// </summary>
        class AssemblyClass
        {
            private readonly string m_AssemblyName;
            private readonly string m_ClassName;
            private readonly string m_FullClassName;

            public string AssemblyName
            {
                get { return m_AssemblyName; }
            }

            public string ClassName
            {
                get { return m_ClassName; }
            }

            public string FullClassName
            {
                get { return m_FullClassName; }
            }

            public AssemblyClass(string assemblyName, string className, string fullClassName)
            {
                m_AssemblyName = assemblyName;
                m_ClassName = className;
                m_FullClassName = fullClassName;
            }

            protected bool Equals(AssemblyClass other)
            {
                return string.Equals(m_AssemblyName, other.m_AssemblyName) 
                    && string.Equals(m_ClassName, other.m_ClassName) 
                    && string.Equals(m_FullClassName, other.m_FullClassName);
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                // The exact type comparison means a subclass instance never equals an
                // AssemblyClass, which keeps Equals symmetric.
                if (obj.GetType() != GetType()) return false;
                return Equals((AssemblyClass)obj);
            }

            public override int GetHashCode()
            {
                // Unchecked lets the multiply wrap on overflow instead of throwing. A null field
                // contributes 0, matching string.Equals treating two nulls as equal.
                unchecked
                {
                    int hashCode = (m_AssemblyName != null ? m_AssemblyName.GetHashCode() : 0);
                    hashCode = (hashCode*397) ^ (m_ClassName != null ? m_ClassName.GetHashCode() : 0);
                    hashCode = (hashCode*397) ^ (m_FullClassName != null ? m_FullClassName.GetHashCode() : 0);
                    return hashCode;
                }
            }
        }
    }
}
