// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: WorkItemTypeCollection (the type definitions wit/<project>/WorkItemTypes/<name>.xml).
using System;
using System.IO;
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class WorkItemTypeCollection
    {
        private readonly Project m_Project;
        private readonly string m_Folder;

        internal WorkItemTypeCollection(Project project, string folder)
        {
            m_Project = project;
            m_Folder = folder;
        }

        public WorkItemType this[string typeName]
        {
            get
            {
                // Each access reads <typeName>.xml anew, whereas the real collection holds the
                // types loaded from the server.
                var file = Path.Combine(m_Folder, typeName + ".xml");
                if (!File.Exists(file))
                {
                    throw new ArgumentException("TF237090: The work item type " + typeName + " does not exist in the team project " + m_Project.Name + ".", "typeName");
                }
                return new WorkItemType(m_Project, typeName, XDocument.Load(file).Root);
            }
        }
    }
}
