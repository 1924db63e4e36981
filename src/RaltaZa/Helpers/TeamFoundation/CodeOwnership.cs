/*
 * Holds one ownership finding: who committed a changeset, its id and comment, and the file where
 * the code was found. All five values are set once in the constructor and exposed read-only.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public class CodeOwnership : ICodeOwnership
    {
        private readonly string m_FileFullPath;
        private readonly string m_Owner;
        private readonly string m_OwnerDisplayName;
        private readonly int m_ChangesetId;
        private readonly string m_Comment;

        /// <summary>
        /// The argument order is owner, display name, file path, changeset id, comment. The path
        /// comes third even though its field is declared first.
        /// </summary>
        public CodeOwnership(string owner, string ownerDisplayName, string fileFullPath, int changesetId, string comment)
        {
            m_Owner = owner;
            m_OwnerDisplayName = ownerDisplayName;
            m_FileFullPath = fileFullPath;
            m_ChangesetId = changesetId;
            m_Comment = comment;
        }

        public string Owner
        {
            get { return m_Owner; }
        }

        public string OwnerDisplayName
        {
            get { return m_OwnerDisplayName; }
        }

        public string FileFullPath
        {
            get { return m_FileFullPath; }
        }

        public int ChangesetId
        {
            get { return m_ChangesetId; }
        }

        public string Comment
        {
            get { return m_Comment; }
        }
    }
}
