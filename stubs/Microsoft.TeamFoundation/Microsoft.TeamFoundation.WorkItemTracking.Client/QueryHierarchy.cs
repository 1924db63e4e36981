// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: QueryHierarchy (root folder of a project's stored queries).
namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class QueryHierarchy : QueryFolder
    {
        internal QueryHierarchy(string projectName, string folder)
            : base(projectName, folder)
        {
        }
    }
}
