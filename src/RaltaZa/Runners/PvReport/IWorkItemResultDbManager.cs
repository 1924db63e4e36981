/*
 * Inserts one TFS work item into the named database table.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace RaltaZa.Runners.PvReport
{
    public interface IWorkItemResultDbManager
    {
        void InsertData(WorkItem workItem, string tableName);
    }
}
