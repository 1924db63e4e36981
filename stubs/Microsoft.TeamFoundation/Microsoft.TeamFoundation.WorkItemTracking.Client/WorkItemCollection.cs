// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: WorkItemCollection (result of a query).
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class WorkItemCollection : IEnumerable
    {
        private readonly List<WorkItem> m_WorkItems;

        internal WorkItemCollection(List<WorkItem> workItems)
        {
            m_WorkItems = workItems;
        }

        public int Count
        {
            get { return m_WorkItems.Count; }
        }

        public WorkItem this[int index]
        {
            get { return m_WorkItems[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_WorkItems.GetEnumerator();
        }
    }
}
