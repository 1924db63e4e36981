// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: WorkItemStore. Projects are the folders under wit/ of the state folder, work items the files workitems/<id>.xml, global lists the file globallists.xml.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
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

        // Reference names the queries may use for the system fields.
        private static readonly Dictionary<string, string> m_ReferenceNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "System.Id", "ID" }, { "System.Title", "Title" }, { "System.State", "State" }, { "System.WorkItemType", "Work Item Type" },
            { "System.TeamProject", "Team Project" }, { "System.AreaPath", "Area Path" }, { "System.IterationPath", "Iteration Path" },
            { "System.AssignedTo", "Assigned To" }, { "System.CreatedBy", "Created By" }, { "System.CreatedDate", "Created Date" },
            { "System.ChangedBy", "Changed By" }, { "System.ChangedDate", "Changed Date" }
        };

        internal static readonly object Lock = new object();

        internal string WorkItemsFolder
        {
            get { return TfsStandInRoot.Combine("workitems"); }
        }

        public WorkItemCollection Query(string wiql)
        {
            return Query(wiql, null);
        }

        public WorkItemCollection Query(string wiql, IDictionary context)
        {
            lock (Lock)
            {
                var workItems = Directory.Exists(WorkItemsFolder)
                    ? Directory.GetFiles(WorkItemsFolder, "*.xml").Select(Load).OrderBy(w => w.Id).ToList()
                    : new List<WorkItem>();
                return new WorkItemCollection(WiqlQuery.Run(wiql, context, "WorkItems", workItems, (workItem, name) =>
                {
                    string systemName;
                    name = m_ReferenceNames.TryGetValue(name, out systemName) ? systemName : name;
                    // A name that is neither a field nor a listed reference name reads as null in
                    // this stub. The library instead rejects the query with TF51005 for a field
                    // that does not exist.
                    return workItem.Fields.Contains(name) ? workItem.Fields[name].Value : null;
                }));
            }
        }

        public WorkItem GetWorkItem(int id)
        {
            lock (Lock)
            {
                var file = Path.Combine(WorkItemsFolder, id.ToString(CultureInfo.InvariantCulture) + ".xml");
                if (!File.Exists(file))
                {
                    // The library throws DeniedOrNotExistException with this message, and this
                    // stub throws ArgumentException instead.
                    throw new ArgumentException("TF26198: The work item " + id + " does not exist, or you do not have permission to access it.", "id");
                }
                return Load(file);
            }
        }

        internal int NextWorkItemId()
        {
            return Directory.Exists(WorkItemsFolder)
                ? Directory.GetFiles(WorkItemsFolder, "*.xml").Select(f => int.Parse(Path.GetFileNameWithoutExtension(f), CultureInfo.InvariantCulture)).DefaultIfEmpty(0).Max() + 1
                : 1;
        }

        internal IEnumerable<string> GlobalListItems(string listName)
        {
            return ExportGlobalLists().GetElementsByTagName("GLOBALLIST").OfType<XmlElement>()
                .Where(l => l.GetAttribute("name") == listName)
                .SelectMany(l => l.GetElementsByTagName("LISTITEM").OfType<XmlElement>().Select(i => i.GetAttribute("value")));
        }

        // A work item file; its type is read from its project's type definitions when they hold it.
        private WorkItem Load(string file)
        {
            var element = XDocument.Load(file).Root;
            var project = new Project(this, TfsStandInRoot.Combine("wit", (string)element.Attribute("project") ?? string.Empty));
            var typeName = (string)element.Attribute("type") ?? string.Empty;
            var type = File.Exists(Path.Combine(TfsStandInRoot.Combine("wit", project.Name, "WorkItemTypes"), typeName + ".xml"))
                ? project.WorkItemTypes[typeName]
                : new WorkItemType(project, typeName, new XElement("WORKITEMTYPE"));
            return new WorkItem(type, int.Parse(Path.GetFileNameWithoutExtension(file), CultureInfo.InvariantCulture), element);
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
