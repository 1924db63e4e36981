// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestSuiteHelper.

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestSuiteHelper
    {
        ITestSuiteCollection Query(string query);
        IStaticTestSuite CreateStatic();
        ITestSuiteCollection ReferencingTestCase(int testCaseId);
    }
}
