// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: WorkItemStore. Projects are the folders under wit/ of the state folder, global lists the file globallists.xml; work item queries are not implemented yet.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Common;
using Microsoft.TeamFoundation.WorkItemTracking.Client.Provision;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class WorkItemStore
    {
        private const string GlobalListsNamespace = "http://schemas.microsoft.com/VisualStudio/2005/workitemtracking/globallists";
        private const string GlobalListsFileName = "globallists.xml";
        private static readonly object m_GlobalListsLock = new object();

        private readonly TfsTeamProjectCollection m_TeamProjectCollection;

        public WorkItemStore(TfsTeamProjectCollection teamProjectCollection)
        {
            m_TeamProjectCollection = teamProjectCollection;
        }

        public TfsTeamProjectCollection TeamProjectCollection
        {
            get { return m_TeamProjectCollection; }
        }

        public ProjectCollection Projects
        {
            get
            {
                var root = TfsStandInRoot.Combine("wit");
                var projects = Directory.Exists(root)
                    ? Directory.GetDirectories(root).OrderBy(d => d, StringComparer.Ordinal).Select(d => new Project(this, d)).ToList()
                    : Enumerable.Empty<Project>().ToList();
                return new ProjectCollection(projects);
            }
        }

        public WorkItemCollection Query(string wiql)
        {
            throw new NotSupportedException("TFS stand-in: WorkItemStore.Query is not implemented yet");
        }

        public WorkItemCollection Query(string wiql, IDictionary context)
        {
            throw new NotSupportedException("TFS stand-in: WorkItemStore.Query is not implemented yet");
        }

        public WorkItem GetWorkItem(int id)
        {
            throw new NotSupportedException("TFS stand-in: WorkItemStore.GetWorkItem is not implemented yet");
        }

        public XmlDocument ExportGlobalLists()
        {
            lock (m_GlobalListsLock)
            {
                var document = new XmlDocument();
                var path = TfsStandInRoot.Combine(GlobalListsFileName);
                if (File.Exists(path))
                {
                    document.Load(path);
                }
                else
                {
                    document.AppendChild(document.CreateElement("gl", "GLOBALLISTS", GlobalListsNamespace));
                }
                return document;
            }
        }

        // Lists in the import replace the stored lists of the same name; other stored lists stay.
        public void ImportGlobalLists(XmlElement globalLists)
        {
            if (globalLists == null)
            {
                throw new ArgumentNullException("globalLists");
            }
            if (globalLists.LocalName != "GLOBALLISTS")
            {
                throw new ProvisionValidationException("The root element must be GLOBALLISTS, not " + globalLists.LocalName + ".");
            }
            var imported = globalLists.ChildNodes.OfType<XmlElement>().ToList();
            foreach (var list in imported)
            {
                var name = list.GetAttribute("name");
                if (list.LocalName != "GLOBALLIST" || string.IsNullOrEmpty(name))
                {
                    throw new ProvisionValidationException("Every child of GLOBALLISTS must be a GLOBALLIST with a name.");
                }
                var duplicate = list.ChildNodes.OfType<XmlElement>()
                    .Where(i => i.LocalName == "LISTITEM")
                    .GroupBy(i => i.GetAttribute("value"), StringComparer.OrdinalIgnoreCase)
                    .FirstOrDefault(g => g.Count() > 1);
                if (duplicate != null)
                {
                    throw new ProvisionValidationException(string.Format(
                        "Global list '{0}' has the list item '{1}' more than once. Remove the duplicate and try again.", name, duplicate.Key));
                }
            }
            lock (m_GlobalListsLock)
            {
                var stored = ExportGlobalLists();
                var root = stored.DocumentElement;
                foreach (var list in imported)
                {
                    var copy = stored.ImportNode(list, true);
                    var existing = root.ChildNodes.OfType<XmlElement>()
                        .FirstOrDefault(e => e.LocalName == "GLOBALLIST" && e.GetAttribute("name") == list.GetAttribute("name"));
                    if (existing == null)
                    {
                        root.AppendChild(copy);
                    }
                    else
                    {
                        root.ReplaceChild(copy, existing);
                    }
                }
                stored.Save(TfsStandInRoot.Combine(GlobalListsFileName));
            }
        }
    }
}
