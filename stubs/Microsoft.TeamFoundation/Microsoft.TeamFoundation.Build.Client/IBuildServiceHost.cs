// Stand-in for Microsoft.TeamFoundation.Build.Client: IBuildServiceHost.

namespace Microsoft.TeamFoundation.Build.Client
{
    public interface IBuildServiceHost
    {
        IBuildController CreateBuildController(string name);
        void Save();
    }
}
