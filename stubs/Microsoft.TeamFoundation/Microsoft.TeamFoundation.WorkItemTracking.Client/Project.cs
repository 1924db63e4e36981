// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: Project (a folder wit/<name> of the state folder; stored queries under its Queries folder as .wiq files, work item types under WorkItemTypes as <name>.xml).
using System.IO;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class Project
    {
        private readonly WorkItemStore m_Store;
        private readonly string m_Folder;

        internal Project(WorkItemStore store, string folder)
        {
            m_Store = store;
            m_Folder = folder;
        }

        public string Name
        {
            get { return Path.GetFileName(m_Folder); }
        }

        public WorkItemStore Store
        {
            get { return m_Store; }
        }

        public QueryHierarchy QueryHierarchy
        {
            get { return new QueryHierarchy(Name, Path.Combine(m_Folder, "Queries")); }
        }

        public WorkItemTypeCollection WorkItemTypes
        {
            get { return new WorkItemTypeCollection(this, Path.Combine(m_Folder, "WorkItemTypes")); }
        }
    }
}
