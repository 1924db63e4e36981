// Stand-in for Microsoft.TeamFoundation.Build.Client: IBuildController.

namespace Microsoft.TeamFoundation.Build.Client
{
    public interface IBuildController
    {
        void Save();
    }
}
