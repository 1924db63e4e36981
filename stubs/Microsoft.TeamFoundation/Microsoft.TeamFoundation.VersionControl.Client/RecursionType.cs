// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: RecursionType.
namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public enum RecursionType
    {
        None = 0,
        OneLevel = 1,
        Full = 120
    }
}
