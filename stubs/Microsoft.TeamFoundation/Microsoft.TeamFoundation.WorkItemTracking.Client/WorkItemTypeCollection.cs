// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: WorkItemTypeCollection (work item type definitions are not implemented yet).
using System;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class WorkItemTypeCollection
    {
        internal WorkItemTypeCollection()
        {
        }

        public WorkItemType this[string typeName]
        {
            get { throw new NotSupportedException("TFS stand-in: WorkItemTypeCollection[name] is not implemented yet"); }
        }
    }
}
