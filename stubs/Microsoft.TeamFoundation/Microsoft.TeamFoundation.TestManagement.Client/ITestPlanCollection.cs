// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestPlanCollection.
using System.Collections.Generic;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestPlanCollection : IList<ITestPlan>
    {
    }
}
