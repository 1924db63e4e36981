/*
 * Runs named test methods of one assembly in consecutive batches of chunkSize through the injected
 * IMsTestExecutor and returns the results of all batches in order. ExecuteTestsByChunks pages
 * through the names with the 1-based Page extension until a page comes back empty, giving each
 * batch its own configuration name with a _Page_ number suffix.
 */
using System.Collections.Generic;
using System.Linq;
using ValraLor.Infrastructure.Common.Helpers;
using RaltaZa.Blocks.Tests.Domain;

namespace RaltaZa.Blocks.Tests
{
    public class MsTestByChunkExecuter : IMsTestByChunkExecuter
    {
        private readonly IMsTestExecutor m_MsTestExecutor;

        public MsTestByChunkExecuter(IMsTestExecutor msTestExecutor)
        {
            m_MsTestExecutor = msTestExecutor;
        }

        public IEnumerable<IAssemblyTestResult> ExecuteTestsByChunks(string testAssembly, string testsResultsPath, string testConfigurationName,
                                                                     string testCategory, string[] testMethodNames, int chunkSize,
                                                                     bool ignoreMissingResultsFile,
                                                                     Dictionary<string, string> environmentVariables = null, string testSettings = null)
        {
            // Example: 25 names with chunkSize 10 run pages 1, 2 and 3 with 10, 10 and 5 names,
            // and the empty page 4 ends the loop. No names, or a chunkSize of zero or less, runs
            // nothing and returns an empty list.
            int currentPage = 1;
            string[] nextChunk = GetNextChunk(testMethodNames, currentPage, chunkSize);
            var allTestResults = new List<IAssemblyTestResult>();
            while(nextChunk.Any())
            {
                // The suffixed name keeps each batch's run apart, while the unsuffixed
                // testConfigurationName is passed on as well.
                string currentTestConfigurationName = testConfigurationName + "_Page_" + currentPage;

                IList<IAssemblyTestResult> testResults = m_MsTestExecutor.Execute(testAssembly.AsArray(), testsResultsPath, currentTestConfigurationName,
                                                                                ignoreMissingResultsFile, testCategory, testConfigurationName,
                                                                                nextChunk,false, environmentVariables, testSettings: testSettings);
                allTestResults.AddRange(testResults);
                currentPage++;
                nextChunk = GetNextChunk(testMethodNames, currentPage, chunkSize);
            }
            return allTestResults;
        }

        private static string[] GetNextChunk(IEnumerable<string> testMethodNames, int currentPage, int chunkSize)
        {
            return testMethodNames.Page(currentPage, chunkSize).ToArray();
        }

    }

    public static class PagingExtensions
    {
        public static IEnumerable<TSource> Page<TSource>(
            this IEnumerable<TSource> source,
            int page, int pageSize)
        {
            // Page 1 skips nothing; page n skips (n - 1) * pageSize items and takes at most
            // pageSize, e.g. page 3 of size 10 covers items 20 to 29.
            return source.Skip((page - 1) * pageSize).Take(pageSize);
        }
    }
}
