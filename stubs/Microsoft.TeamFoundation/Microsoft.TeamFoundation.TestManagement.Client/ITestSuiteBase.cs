// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestSuiteBase.
using System.Collections.Generic;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestSuiteBase
    {
        int Id { get; }
        string Title { get; set; }
        IStaticTestSuite Parent { get; }
        ITestSuiteEntry TestSuiteEntry { get; }
        ITestSuiteEntryCollection TestCases { get; }
        void SetEntryConfigurations(IEnumerable<ITestSuiteEntry> entries, IEnumerable<IdAndName> configurations);
    }
}
