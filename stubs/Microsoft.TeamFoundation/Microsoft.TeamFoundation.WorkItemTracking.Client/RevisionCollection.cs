// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: RevisionCollection.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class RevisionCollection : IEnumerable<Revision>
    {
        private readonly List<Revision> m_Revisions = new List<Revision>();

        internal RevisionCollection()
        {
        }

        public int Count
        {
            get { return m_Revisions.Count; }
        }

        internal void Add(Revision revision)
        {
            m_Revisions.Add(revision);
        }

        public IEnumerator<Revision> GetEnumerator()
        {
            return m_Revisions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
