/*
 * Holds one row of the TestInformation statistics table: a test's identity, boolean category
 * flags, TeamCity build and investigation fields, MTM work-item results and timing. The mail
 * report loads every row of that table into this shape with a SELECT * query and keeps only those
 * whose Branch equals the requested version.
 */
using System;

namespace RaltaZa.Blocks.TestStatistics
{
    public class TestInformation
    {
        public string TestClass { get; set; }
        public string TestName { get; set; }
        public string FullTestName { get; set; }
        public bool IsWeb { get; set; }
        public bool IsIntegration { get; set; }
        public bool IsStabilization { get; set; }
        public bool IsSmoke { get; set; }
        public bool IsSanity { get; set; }
        public bool IsTryout { get; set; }
        public bool IsIgnored { get; set; }
        public bool IsReservoir { get; set; }
        public string FullyQualifiedName { get; set; }
        public string InvestigatorName { get; set; }
        public string StatusText { get; set; }
        public string Result { get; set; }
        public long BuildId { get; set; }
        public string TestId { get; set; }
        public string ProjectId { get; set; }
        public long WorkItemId { get; set; }
        public string BuildConfigId { get; set; }
        public string Title { get; set; }
        public string LastTestOutcome { get; set; }
        public string TestLocation { get; set; }
        /// <summary>
        /// Compared exactly and case-sensitively with the version string when the mail report
        /// filters rows.
        /// </summary>
        public string Branch { get; set; }
        public DateTime LastTestDate { get; set; }
        public DateTime InsertionDate { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
