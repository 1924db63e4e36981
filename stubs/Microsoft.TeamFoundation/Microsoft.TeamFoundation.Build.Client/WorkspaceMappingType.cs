// Stand-in for Microsoft.TeamFoundation.Build.Client: WorkspaceMappingType.

namespace Microsoft.TeamFoundation.Build.Client
{
    public enum WorkspaceMappingType
    {
        Map = 0,
        Cloak = 1
    }
}
