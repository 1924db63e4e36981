// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestCaseResultCollection.
using System.Collections.Generic;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestCaseResultCollection : IList<ITestCaseResult>
    {
    }
}
