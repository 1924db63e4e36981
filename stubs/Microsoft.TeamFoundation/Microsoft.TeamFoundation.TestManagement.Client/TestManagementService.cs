// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: the service behind ITestManagementService (test plans, suites, runs and results are not implemented yet).
using System;
using Microsoft.TeamFoundation.Client;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    internal class TestManagementService : ITestManagementService
    {
        public TestManagementService(TfsTeamProjectCollection collection)
        {
        }

        public ITestManagementTeamProject GetTeamProject(string projectName)
        {
            throw new NotSupportedException("TFS stand-in: ITestManagementService.GetTeamProject is not implemented yet");
        }
    }
}
