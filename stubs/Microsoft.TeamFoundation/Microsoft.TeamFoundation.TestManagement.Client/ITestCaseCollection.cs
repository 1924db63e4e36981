// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestCaseCollection.
using System.Collections.Generic;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestCaseCollection : IList<ITestCase>
    {
    }
}
