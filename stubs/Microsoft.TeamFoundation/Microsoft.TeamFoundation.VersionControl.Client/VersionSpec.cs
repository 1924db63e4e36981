// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: VersionSpec (base of the version specifications).
namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public abstract class VersionSpec
    {
        public static VersionSpec Latest
        {
            get { return new LatestVersionSpec(); }
        }

        // Changeset the spec names, or null for the latest version.
        internal abstract int? ChangesetNumber { get; }
    }
}
