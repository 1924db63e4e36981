// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: QueryItem (base of stored query folders and definitions).
namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public abstract class QueryItem
    {
        private readonly string m_Name;

        internal QueryItem(string name)
        {
            m_Name = name;
        }

        public string Name
        {
            get { return m_Name; }
        }
    }
}
