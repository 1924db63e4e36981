/*
 * Read-only view of a work item id with its last changer, test location and last outcome.
 */
namespace RaltaZa.Runners.AutomationRegressionReporter
{
    public interface IReportableWorkItems
    {
        int WorkItemId { get; }
        string LastChangedBy { get; }
        string TestLocation { get; }
        string LastOutcome { get; }
    }
}
