// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: IStaticTestSuite.

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface IStaticTestSuite : ITestSuiteBase
    {
        ITestSuiteEntryCollection Entries { get; }
        ITestSuiteCollection SubSuites { get; }
        ITestCaseCollection AllTestCases { get; }
    }
}
