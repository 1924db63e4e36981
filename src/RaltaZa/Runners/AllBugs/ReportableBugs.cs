/*
 * Read-only record of one bug to report: its work item id, who created it and its error count. All
 * three are fixed at construction.
 */
namespace RaltaZa.Runners.AllBugs
{
    public class ReportableBugs : IReportableBugs
    {
        public ReportableBugs(int workItemId, string createdBy, int errorCount)
        {
            WorkItemId = workItemId;
            CreatedBy = createdBy;
            ErrorCount = errorCount;
        }

        public int WorkItemId { get; private set; }
        public string CreatedBy { get; private set; }
        public int ErrorCount { get; private set; }
    }
}
