using System.Collections.Generic;

namespace RaltaZa.Blocks.Tests.Mtm
{
    /// <summary>
    /// Represents MTM update summary.
    /// </summary>
    internal class MtmUpdateReport
    {
        /// <summary>
        /// Set by callers; nothing here keeps it in step with the lists.
        /// </summary>
        public int UpdatedTestsCount { get; set; }

        /// <summary>
        /// Locations that have not been matched within the given test plan.
        /// </summary>
        public List<string> MissingLocations { get; private set; }

        /// <summary>
        /// Locations that match more than one test case within the given test plan.
        /// </summary>
        public List<MtmTestCaseInfo> DuplicatedLocations { get; private set; }

        public MtmUpdateReport()
        {
            // Lists start empty so callers can append without null checks.
            this.MissingLocations = new List<string>();
            this.DuplicatedLocations = new List<MtmTestCaseInfo>();
        }
    }
}
