// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: GetRequest.
namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public class GetRequest
    {
        private readonly ItemSpec m_ItemSpec;
        private readonly VersionSpec m_VersionSpec;

        public GetRequest(ItemSpec itemSpec, VersionSpec versionSpec)
        {
            m_ItemSpec = itemSpec;
            m_VersionSpec = versionSpec;
        }

        public ItemSpec ItemSpec
        {
            get { return m_ItemSpec; }
        }

        public VersionSpec VersionSpec
        {
            get { return m_VersionSpec; }
        }
    }
}
