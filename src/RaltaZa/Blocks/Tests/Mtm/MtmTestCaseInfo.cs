using System.Collections.Generic;

namespace RaltaZa.Blocks.Tests.Mtm
{
    /// <summary>
    /// Represents MTM test info.
    /// </summary>
    /// <remarks>
    /// Hold test location, id, title, and a location of every parent and grand-parent suite that is holding the test.
    /// </remarks>
    internal class MtmTestCaseInfo
    {
        public string TestLocation { get; private set; }

        public int TestCaseId { get; private set; }

        public string TestCaseTitle { get; private set; }

        public List<string> SuiteLocations { get; private set; }

        public MtmTestCaseInfo(string testLocation, int testCaseId, string testCaseTitle)
        {
            // When built by the cache, this holds its lower-cased key.
            TestLocation = testLocation;
            TestCaseId = testCaseId;
            TestCaseTitle = testCaseTitle;
            // Starts empty; each cache Add for this test appends one suite, so repeats can appear.
            SuiteLocations = new List<string>();
        }
    }
}
