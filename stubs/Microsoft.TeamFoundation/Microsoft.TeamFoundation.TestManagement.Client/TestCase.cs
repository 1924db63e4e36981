// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: the test case behind ITestCase (a work item of type "Test Case"; its custom fields are the work item's fields).
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    internal sealed class TestCase : ITestCase
    {
        private readonly WorkItem m_WorkItem;
        private TeamFoundationIdentity m_Owner;

        internal TestCase(WorkItem workItem)
        {
            m_WorkItem = workItem;
        }

        public int Id
        {
            get { return m_WorkItem.Id; }
        }

        public string Title
        {
            get { return m_WorkItem.Title; }
            set { m_WorkItem.Title = value; }
        }

        public TeamFoundationIdentity Owner
        {
            // Gives only the identity set through this object, so a found case gives null even
            // when Assigned To is filled, unlike the real class.
            get { return m_Owner; }
            set
            {
                m_Owner = value;
                m_WorkItem.Fields["Assigned To"].Value = value == null ? null : value.DisplayName;
            }
        }

        public FieldCollection CustomFields
        {
            get { return m_WorkItem.Fields; }
        }

        public WorkItem WorkItem
        {
            get { return m_WorkItem; }
        }

        public void Save()
        {
            m_WorkItem.Save();
        }
    }
}
