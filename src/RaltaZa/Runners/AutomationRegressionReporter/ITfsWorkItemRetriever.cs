/*
 * Runs a query string against TFS work item tracking and returns the matching WorkItem objects as
 * a list.
 */
using System.Collections.Generic;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace RaltaZa.Runners.AutomationRegressionReporter
{
    public interface ITfsWorkItemRetriever
    {
        List<WorkItem> QueryTfsWorkItems(string query);
    }
}
