// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestPointCollection.
using System.Collections.Generic;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestPointCollection : IList<ITestPoint>
    {
    }
}
