// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: WorkItemType.
namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class WorkItemType
    {
        private readonly string m_Name;

        internal WorkItemType(string name)
        {
            m_Name = name;
        }

        public string Name
        {
            get { return m_Name; }
        }
    }
}
