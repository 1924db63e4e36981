// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: WorkItem. Saved as workitems/<id>.xml of the state folder:
// <WorkItem project type><Revision><Field name>value</Field>...</Revision>...<Link relatedId/><Hyperlink location/><Attachment name/></WorkItem>
// (one Revision per save, holding all values; attached files are copied to workitems/<id>/).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class WorkItem
    {
        private readonly WorkItemType m_Type;
        private readonly FieldCollection m_Fields;
        private readonly AttachmentCollection m_Attachments = new AttachmentCollection();
        private readonly LinkCollection m_Links = new LinkCollection();
        private readonly RevisionCollection m_Revisions = new RevisionCollection();

        public WorkItem(WorkItemType type)
        {
            m_Type = type;
            m_Fields = type.CreateFields(new Dictionary<string, string>
            {
                { "Work Item Type", type.Name }, { "Team Project", type.Project.Name }
            });
        }

        internal WorkItem(WorkItemType type, int id, XElement element)
        {
            m_Type = type;
            foreach (var revision in element.Elements("Revision"))
            {
                m_Revisions.Add(new Revision(type.CreateFields(Values(revision))));
            }
            var values = Values(element.Elements("Revision").LastOrDefault() ?? new XElement("Revision"));
            values["ID"] = id.ToString(CultureInfo.InvariantCulture);
            values["Work Item Type"] = type.Name;
            values["Team Project"] = type.Project.Name;
            m_Fields = type.CreateFields(values);
            foreach (var link in element.Elements("Link"))
            {
                m_Links.Add(new RelatedLink((int)link.Attribute("relatedId")));
            }
            foreach (var hyperlink in element.Elements("Hyperlink"))
            {
                m_Links.Add(new Hyperlink((string)hyperlink.Attribute("location")));
            }
            foreach (var attachment in element.Elements("Attachment"))
            {
                m_Attachments.Add(new Attachment(Path.Combine(type.Project.Store.WorkItemsFolder, Id.ToString(CultureInfo.InvariantCulture), (string)attachment.Attribute("name"))));
            }
        }

        public int Id
        {
            get { return Convert.ToInt32(m_Fields["ID"].Value ?? 0, CultureInfo.InvariantCulture); }
        }

        public string Title
        {
            get { return (string)m_Fields["Title"].Value; }
            set { m_Fields["Title"].Value = value; }
        }

        public string Description
        {
            get { return (string)m_Fields["Description"].Value; }
            set { m_Fields["Description"].Value = value; }
        }

        public string State
        {
            get { return (string)m_Fields["State"].Value; }
            set { m_Fields["State"].Value = value; }
        }

        public string AreaPath
        {
            get { return (string)m_Fields["Area Path"].Value; }
            set { m_Fields["Area Path"].Value = value; }
        }

        public string IterationPath
        {
            get { return (string)m_Fields["Iteration Path"].Value; }
            set { m_Fields["Iteration Path"].Value = value; }
        }

        public string CreatedBy
        {
            get { return (string)m_Fields["Created By"].Value; }
        }

        public DateTime CreatedDate
        {
            get { return Convert.ToDateTime(m_Fields["Created Date"].Value, CultureInfo.InvariantCulture); }
        }

        public FieldCollection Fields
        {
            get { return m_Fields; }
        }

        public AttachmentCollection Attachments
        {
            get { return m_Attachments; }
        }

        public LinkCollection Links
        {
            get { return m_Links; }
        }

        public RevisionCollection Revisions
        {
            get { return m_Revisions; }
        }

        // The stand-in's work items are always open for editing.
        public void Open()
        {
        }

        // The fields whose value is not valid (a value outside the allowed values of a field limited to them).
        public ArrayList Validate()
        {
            return new ArrayList(m_Fields.Cast<Field>().Where(f => f.Status != FieldStatus.Valid).ToList());
        }

        /// <summary>
        /// This stub's Save never checks Validate first, so fields with an invalid status are
        /// written to the file unchanged, whereas the library's Save throws a ValidationException
        /// for a work item with such fields.
        /// </summary>
        public void Save()
        {
            var store = m_Type.Project.Store;
            lock (WorkItemStore.Lock)
            {
                var now = DateTime.Now.ToString("o", CultureInfo.InvariantCulture);
                if (Id == 0)
                {
                    m_Fields["ID"].Value = store.NextWorkItemId().ToString(CultureInfo.InvariantCulture);
                    // Created By here, and Changed By below, take the local login name from
                    // Environment.UserName, whereas in the library the server fills these fields
                    // with the signed-in user's identity.
                    m_Fields["Created By"].Value = Environment.UserName;
                    m_Fields["Created Date"].Value = now;
                }
                m_Fields["Rev"].Value = (m_Revisions.Count + 1).ToString(CultureInfo.InvariantCulture);
                m_Fields["Changed By"].Value = Environment.UserName;
                m_Fields["Changed Date"].Value = now;
                var file = Path.Combine(store.WorkItemsFolder, Id + ".xml");
                var element = File.Exists(file) ? XDocument.Load(file).Root : new XElement("WorkItem");
                element.SetAttributeValue("project", m_Type.Project.Name);
                element.SetAttributeValue("type", m_Type.Name);
                element.Elements("Link").Remove();
                element.Elements("Hyperlink").Remove();
                element.Elements("Attachment").Remove();
                element.Add(new XElement("Revision", m_Fields.Cast<Field>().Where(f => f.Value != null)
                    .Select(f => new XElement("Field", new XAttribute("name", f.Name), ToText(f.Value)))));
                element.Add(m_Links.OfType<RelatedLink>().Select(l => new XElement("Link", new XAttribute("relatedId", l.RelatedWorkItemId))));
                element.Add(m_Links.OfType<Hyperlink>().Select(l => new XElement("Hyperlink", new XAttribute("location", l.Location))));
                var attachmentsFolder = Path.Combine(store.WorkItemsFolder, Id.ToString(CultureInfo.InvariantCulture));
                foreach (Attachment attachment in m_Attachments)
                {
                    var stored = Path.Combine(attachmentsFolder, attachment.Name);
                    if (Path.GetFullPath(attachment.Path) != Path.GetFullPath(stored))
                    {
                        Directory.CreateDirectory(attachmentsFolder);
                        File.Copy(attachment.Path, stored, true);
                    }
                    element.Add(new XElement("Attachment", new XAttribute("name", attachment.Name)));
                }
                Directory.CreateDirectory(store.WorkItemsFolder);
                element.Save(file);
                m_Revisions.Add(new Revision(m_Type.CreateFields(Values(element.Elements("Revision").Last()))));
            }
        }

        private static Dictionary<string, string> Values(XElement revision)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var field in revision.Elements("Field"))
            {
                values[(string)field.Attribute("name")] = field.Value;
            }
            return values;
        }

        private static string ToText(object value)
        {
            return value is DateTime ? ((DateTime)value).ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
