// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestCaseHelper.

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestCaseHelper
    {
        ITestCase Find(int id);
        ITestCase Create();
    }
}
