/*
 * Read-only record of a work item id, its creator and an error count.
 */
namespace RaltaZa.Runners.AllBugs
{
    public interface IReportableBugs
    {
        int WorkItemId { get; }
        string CreatedBy { get; }
        int ErrorCount { get; }
    }
}
