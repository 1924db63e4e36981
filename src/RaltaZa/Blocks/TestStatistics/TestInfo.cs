/*
 * Serializable flat record of one test method: its class and method names, a set of category
 * flags, plus branch and insertion date.
 */
using System;

namespace RaltaZa.Blocks.TestStatistics
{
    /// <summary>
    /// Must stay serializable because lists of it are copied by value back across the AppDomain
    /// boundary from the loader's proxy.
    /// </summary>
    [Serializable]
    public class TestInfo
    {
        /// <summary>
        /// GenerateTestsInfo leaves Id, InsertionDate and Branch at their defaults; only names and
        /// flags are filled there.
        /// </summary>
        public long Id { get; set; }
        public string TestClass { get; set; }
        public string TestName { get; set; }
        public bool IsWeb { get; set; }
        public bool IsIntegration { get; set; }
        public bool IsStabilization { get; set; }
        public bool IsIgnored { get; set; }
        public bool IsSmoke { get; set; }
        public bool IsTryout { get; set; }
        public bool IsReservoir { get; set; }
        public bool IsSanity { get; set; }
        public DateTime InsertionDate { get; set; }
        public string Branch { get; set; }
    }
}
