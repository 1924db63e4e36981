// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: ChangesetVersionSpec.
using System;
using System.Globalization;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public sealed class ChangesetVersionSpec : VersionSpec
    {
        private readonly int m_ChangesetId;

        public ChangesetVersionSpec(int changesetId)
        {
            m_ChangesetId = changesetId;
        }

        public ChangesetVersionSpec(string changeset)
        {
            var text = (changeset ?? string.Empty).Trim();
            if (text.StartsWith("C", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(1);
            }
            int changesetId;
            if (!int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out changesetId))
            {
                throw new ArgumentException("Not a changeset number: '" + changeset + "'", "changeset");
            }
            m_ChangesetId = changesetId;
        }

        public int ChangesetId
        {
            get { return m_ChangesetId; }
        }

        internal override int? ChangesetNumber
        {
            get { return m_ChangesetId; }
        }
    }
}
