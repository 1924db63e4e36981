// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestCase.
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestCase
    {
        int Id { get; }
        string Title { get; set; }
        TeamFoundationIdentity Owner { get; set; }
        FieldCollection CustomFields { get; }
        WorkItem WorkItem { get; }
        void Save();
    }
}
