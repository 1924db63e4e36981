// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestManagementService.

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestManagementService
    {
        ITestManagementTeamProject GetTeamProject(string projectName);
    }
}
