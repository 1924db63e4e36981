// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestRun.
using Microsoft.TeamFoundation.Framework.Client;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestRun
    {
        string Title { get; set; }
        void AddTestPoint(ITestPoint testPoint, TeamFoundationIdentity tester);
        ITestCaseResultCollection QueryResults();
        void Save();
    }
}
