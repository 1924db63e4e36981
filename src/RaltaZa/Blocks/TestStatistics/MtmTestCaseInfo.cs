/*
 * Plain serializable record of one test case's identifiers, title, last outcome, location, branch
 * and dates, with no logic of its own.
 */
using System;

namespace RaltaZa.Blocks.TestStatistics
{
    [Serializable]
    public class MtmTestCaseInfo
    {
        public long Id { get; set; }
        public long WorkItemId { get; set; }
        public string Title { get; set; }
        public string LastTestOutcome { get; set; }
        public string TestLocation { get; set; }
        public string Branch { get; set; }
        public DateTime LastTestDate { get; set; }
        public DateTime InsertionDate { get; set; }
    }
}
