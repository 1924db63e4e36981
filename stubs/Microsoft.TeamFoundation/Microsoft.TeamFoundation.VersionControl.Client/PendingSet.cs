// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: PendingSet (the pending changes of one workspace).
namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public class PendingSet
    {
        private readonly string m_Name;
        private readonly string m_OwnerName;
        private readonly PendingChange[] m_PendingChanges;

        internal PendingSet(string name, string ownerName, PendingChange[] pendingChanges)
        {
            m_Name = name;
            m_OwnerName = ownerName;
            m_PendingChanges = pendingChanges;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public string OwnerName
        {
            get { return m_OwnerName; }
        }

        public PendingChange[] PendingChanges
        {
            get { return m_PendingChanges; }
        }
    }
}
