// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: WorkItem. Its values are its fields; creating, opening, validating and saving work items is not implemented yet.
using System;
using System.Collections;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class WorkItem
    {
        private readonly FieldCollection m_Fields = new FieldCollection();
        private readonly AttachmentCollection m_Attachments = new AttachmentCollection();
        private readonly LinkCollection m_Links = new LinkCollection();
        private readonly RevisionCollection m_Revisions = new RevisionCollection();

        public WorkItem(WorkItemType type)
        {
            throw new NotSupportedException("TFS stand-in: WorkItem(WorkItemType) is not implemented yet");
        }

        public int Id
        {
            get { return Convert.ToInt32(m_Fields["ID"].Value); }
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
            get { return Convert.ToDateTime(m_Fields["Created Date"].Value); }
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

        public void Open()
        {
            throw new NotSupportedException("TFS stand-in: WorkItem.Open is not implemented yet");
        }

        public ArrayList Validate()
        {
            throw new NotSupportedException("TFS stand-in: WorkItem.Validate is not implemented yet");
        }

        public void Save()
        {
            throw new NotSupportedException("TFS stand-in: WorkItem.Save is not implemented yet");
        }
    }
}
