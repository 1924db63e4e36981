// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: Attachment (a local file to attach to a work item).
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
    }
}
