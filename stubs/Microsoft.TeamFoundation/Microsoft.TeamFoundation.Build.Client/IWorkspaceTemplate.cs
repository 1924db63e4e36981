// Stand-in for Microsoft.TeamFoundation.Build.Client: IWorkspaceTemplate.

namespace Microsoft.TeamFoundation.Build.Client
{
    public interface IWorkspaceTemplate
    {
        void AddMapping(string serverItem, string localItem, WorkspaceMappingType type);
    }
}
