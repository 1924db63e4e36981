// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: ItemType.
namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public enum ItemType
    {
        Any = 0,
        Folder = 1,
        File = 2
    }
}
