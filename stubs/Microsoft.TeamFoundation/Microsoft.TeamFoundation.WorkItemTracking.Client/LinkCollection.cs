// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: LinkCollection.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class LinkCollection : IEnumerable<Link>
    {
        private readonly List<Link> m_Links = new List<Link>();

        internal LinkCollection()
        {
        }

        public int Count
        {
            get { return m_Links.Count; }
        }

        public int Add(Link link)
        {
            m_Links.Add(link);
            return m_Links.Count - 1;
        }

        public IEnumerator<Link> GetEnumerator()
        {
            return m_Links.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
