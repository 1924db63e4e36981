// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestSuiteCollection.
using System.Collections.Generic;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestSuiteCollection : IList<ITestSuiteBase>
    {
    }
}
