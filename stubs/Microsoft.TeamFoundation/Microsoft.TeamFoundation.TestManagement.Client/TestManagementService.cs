// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: the service behind ITestManagementService; a team project is a work item project (wit/<name>) whose test state is tcm/<name>.xml.
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    internal class TestManagementService : ITestManagementService
    {
        private readonly TfsTeamProjectCollection m_Collection;

        public TestManagementService(TfsTeamProjectCollection collection)
        {
            m_Collection = collection;
        }

        public ITestManagementTeamProject GetTeamProject(string projectName)
        {
            return new TestManagementTeamProject(new TestStore(m_Collection.GetService<WorkItemStore>().Projects[projectName]));
        }
    }
}
