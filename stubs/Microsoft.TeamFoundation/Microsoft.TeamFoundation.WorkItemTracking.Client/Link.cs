// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: Link (base of work item links).
namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public abstract class Link
    {
        internal Link()
        {
        }
    }
}
