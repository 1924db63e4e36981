// Stand-in for Microsoft.TeamFoundation.Build.Client: IBuildProjectNode.

namespace Microsoft.TeamFoundation.Build.Client
{
    public interface IBuildProjectNode
    {
        void Save();
    }
}
