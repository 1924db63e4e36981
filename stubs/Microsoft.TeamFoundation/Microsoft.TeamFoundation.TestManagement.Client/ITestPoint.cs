// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestPoint.

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestPoint
    {
        int Id { get; }
        int TestCaseId { get; }
        ITestPlan Plan { get; }
        ITestCaseResult MostRecentResult { get; }
    }
}
