// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: Failure (one item a get could not do).
namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public class Failure
    {
        private readonly string m_ServerItem;
        private readonly string m_Message;

        internal Failure(string serverItem, string message)
        {
            m_ServerItem = serverItem;
            m_Message = message;
        }

        public string ServerItem
        {
            get { return m_ServerItem; }
        }

        public string GetFormattedMessage()
        {
            return m_Message;
        }
    }
}
