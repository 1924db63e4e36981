// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestPlanHelper.

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestPlanHelper
    {
        ITestPlanCollection Query(string query);
        ITestPlan Create();
    }
}
