using System;
using System.Collections.Generic;
using System.Linq;

namespace RaltaZa.Blocks.Tests.Mtm
{
    /// <summary>
    /// Caches test case info.
    /// </summary>
    /// <remarks>
    /// Test location as a key. Test case id.
    /// </remarks>
    internal class MtmTestCaseInfoCache
    {
        /// <summary>
        /// A cache.
        /// </summary>
        private readonly Dictionary<string, List<MtmTestCaseInfo>> m_Cache = new Dictionary<string, List<MtmTestCaseInfo>>();

        /// <summary>
        /// Adds given data to the cache.
        /// </summary>
        /// <param name="testLocation">Location of the test case.</param>
        /// <param name="testCaseId">Test case id.</param>
        /// <param name="testCaseTitle">Title of the test case</param>
        /// <param name="suiteLocation">Suite's location</param>
        public void Add(string testLocation, int testCaseId, string testCaseTitle, string suiteLocation)
        {
            // TFS is case insensitive.
            var key = testLocation.ToLower();

            List<MtmTestCaseInfo> list;
            // A list per location lets several test case ids share one location.
            if (!this.m_Cache.TryGetValue(key, out list))
            {
                list = new List<MtmTestCaseInfo>();
                this.m_Cache.Add(key, list);
            }

            // Add keeps at most one entry per id under a key, so this never throws.
            var info = list.SingleOrDefault(x => x.TestCaseId == testCaseId);
            if (info == null)
            {
                info = new MtmTestCaseInfo(key, testCaseId, testCaseTitle);
                list.Add(info);
            }

            // Runs for new and existing entries alike; the same suite added twice is listed twice.
            info.SuiteLocations.Add(suiteLocation);
        }

        /// <summary>
        /// Gets given data from the cache.
        /// </summary>
        /// <param name="testLocation">Location of the test case.</param>
        public MtmTestCaseInfo[] Get(string testLocation)
        {
            // TFS is case insensitive.
            var key = testLocation.ToLower();

            if (this.m_Cache.ContainsKey(key))
            {
                return this.m_Cache[key].ToArray();
            }

            // Unknown locations yield an empty array, never null.
            return new MtmTestCaseInfo[0];
        }

        /// <summary>
        /// Gets all test cases IDs from this cache
        /// </summary>
        public List<int> GetAllTestCasesIds()
        {
            // An id stored under several locations appears once per location.
            return m_Cache.SelectMany(x => x.Value.Select(y => y.TestCaseId)).ToList();
        }
    }
}
