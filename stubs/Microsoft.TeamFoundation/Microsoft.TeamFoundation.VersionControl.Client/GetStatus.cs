// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: GetStatus (result of Workspace.Get).
using System.Collections.Generic;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public class GetStatus
    {
        private readonly List<Failure> m_Failures;
        private readonly int m_NumFiles;

        internal GetStatus(List<Failure> failures, int numFiles)
        {
            m_Failures = failures;
            m_NumFiles = numFiles;
        }

        public int NumFiles
        {
            get { return m_NumFiles; }
        }

        public Failure[] GetFailures()
        {
            return m_Failures.ToArray();
        }
    }
}
