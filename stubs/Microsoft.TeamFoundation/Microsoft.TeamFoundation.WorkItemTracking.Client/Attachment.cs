// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: Attachment (a file attached to a work item; copied into the state folder on save).
namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class Attachment
    {
        private readonly string m_Path;

        public Attachment(string path)
        {
            m_Path = path;
        }

        public string Name
        {
            get { return System.IO.Path.GetFileName(m_Path); }
        }

        internal string Path
        {
            get { return m_Path; }
        }
    }
}
