// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: Changeset (read from changesets.xml in the state folder).
using System;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    /// <summary>
    /// Values are fixed at construction, unlike the library's Changeset, whose Comment can be set
    /// and which lists its Changes.
    /// </summary>
    public class Changeset
    {
        private readonly int m_ChangesetId;
        private readonly string m_Comment;
        private readonly string m_Committer;
        private readonly string m_Owner;
        private readonly string m_OwnerDisplayName;
        private readonly DateTime m_CreationDate;

        internal Changeset(int changesetId, string comment, string committer, string owner, string ownerDisplayName, DateTime creationDate)
        {
            m_ChangesetId = changesetId;
            m_Comment = comment;
            m_Committer = committer;
            m_Owner = owner;
            m_OwnerDisplayName = ownerDisplayName;
            m_CreationDate = creationDate;
        }

        public int ChangesetId
        {
            get { return m_ChangesetId; }
        }

        public string Comment
        {
            get { return m_Comment; }
        }

        public string Committer
        {
            get { return m_Committer; }
        }

        public string Owner
        {
            get { return m_Owner; }
        }

        public string OwnerDisplayName
        {
            get { return m_OwnerDisplayName; }
        }

        public DateTime CreationDate
        {
            get { return m_CreationDate; }
        }
    }
}
