// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestSuiteEntryCollection.
using System.Collections.Generic;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestSuiteEntryCollection : IEnumerable<ITestSuiteEntry>
    {
        int Count { get; }
        ITestSuiteEntry Add(ITestSuiteBase suite);
        void AddCases(IEnumerable<ITestCase> testCases);
    }
}
