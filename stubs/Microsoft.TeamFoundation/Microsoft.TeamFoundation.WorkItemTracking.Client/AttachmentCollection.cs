// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: AttachmentCollection.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class AttachmentCollection : IEnumerable
    {
        private readonly List<Attachment> m_Attachments = new List<Attachment>();

        internal AttachmentCollection()
        {
        }

        public int Count
        {
            get { return m_Attachments.Count; }
        }

        public int Add(Attachment attachment)
        {
            m_Attachments.Add(attachment);
            return m_Attachments.Count - 1;
        }

        public IEnumerator GetEnumerator()
        {
            return m_Attachments.GetEnumerator();
        }
    }
}
