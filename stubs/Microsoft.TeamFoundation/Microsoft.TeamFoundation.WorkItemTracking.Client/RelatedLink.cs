// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: RelatedLink (a link to another work item).
namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public class RelatedLink : Link
    {
        private readonly int m_RelatedWorkItemId;

        public RelatedLink(int relatedWorkItemId)
        {
            m_RelatedWorkItemId = relatedWorkItemId;
        }

        public int RelatedWorkItemId
        {
            get { return m_RelatedWorkItemId; }
        }
    }
}
