// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: LatestVersionSpec (the latest version on the server).
namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public sealed class LatestVersionSpec : VersionSpec
    {
        internal override int? ChangesetNumber
        {
            get { return null; }
        }
    }
}
