// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestManagementTeamProject.

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestManagementTeamProject
    {
        ITestPlanHelper TestPlans { get; }
        ITestSuiteHelper TestSuites { get; }
        ITestCaseHelper TestCases { get; }
        ITestConfigurationHelper TestConfigurations { get; }
    }
}
