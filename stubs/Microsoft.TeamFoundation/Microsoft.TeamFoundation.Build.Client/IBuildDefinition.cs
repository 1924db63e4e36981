// Stand-in for Microsoft.TeamFoundation.Build.Client: IBuildDefinition.

namespace Microsoft.TeamFoundation.Build.Client
{
    public interface IBuildDefinition
    {
        string Name { get; set; }
        string Description { get; set; }
        ContinuousIntegrationType ContinuousIntegrationType { get; set; }
        IBuildController BuildController { get; set; }
        string DefaultDropLocation { get; set; }
        IWorkspaceTemplate Workspace { get; }
        IProcessTemplate Process { get; set; }
        void Save();
        IBuildDetail[] QueryBuilds();
        IBuildDetail CreateManualBuild(string buildNumber);
    }
}
