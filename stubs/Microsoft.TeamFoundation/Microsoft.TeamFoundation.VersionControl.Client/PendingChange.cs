// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: PendingChange.
namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public class PendingChange
    {
        private readonly string m_ServerItem;
        private readonly string m_LocalItem;
        private readonly ItemType m_ItemType;
        private readonly ChangeType m_ChangeType;

        internal PendingChange(string serverItem, string localItem, ItemType itemType, ChangeType changeType)
        {
            m_ServerItem = serverItem;
            m_LocalItem = localItem;
            m_ItemType = itemType;
            m_ChangeType = changeType;
        }

        public string ServerItem
        {
            get { return m_ServerItem; }
        }

        public string LocalItem
        {
            get { return m_LocalItem; }
        }

        public ItemType ItemType
        {
            get { return m_ItemType; }
        }

        public ChangeType ChangeType
        {
            get { return m_ChangeType; }
        }
    }
}
