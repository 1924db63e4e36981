// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestConfigurationHelper.
using System.Collections.Generic;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestConfigurationHelper
    {
        IList<ITestConfiguration> Query(string query);
        ITestConfiguration Create();
    }
}
