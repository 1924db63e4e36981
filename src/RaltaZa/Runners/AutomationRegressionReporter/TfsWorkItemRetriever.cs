/*
 * Runs a work item query string against the collection URL held on
 * AutomationRegressionReporterRunner and returns the matches as a list. A new collection
 * connection is made on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace RaltaZa.Runners.AutomationRegressionReporter
{
    public class TfsWorkItemRetriever : ITfsWorkItemRetriever
    {
        public List<WorkItem> QueryTfsWorkItems(string query)
        {
            var tc = new TfsTeamProjectCollection(new Uri(AutomationRegressionReporterRunner.HttpTeamTfsTorlatoCollection));
            var workItemStore = (WorkItemStore)tc.GetService(typeof(WorkItemStore));
            WorkItemCollection wItems = workItemStore.Query(query);
            // The Select returns each item unchanged; ToList only copies the results into a list.
            return wItems.Cast<WorkItem>().Select(workItem => workItem).ToList();
        }
    }
}
