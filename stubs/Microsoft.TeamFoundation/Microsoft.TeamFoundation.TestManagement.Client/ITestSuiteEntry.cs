// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestSuiteEntry.

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestSuiteEntry
    {
        int Id { get; }
        ITestCase TestCase { get; }
        ITestSuiteBase TestSuite { get; }
        IStaticTestSuite ParentTestSuite { get; }
    }
}
