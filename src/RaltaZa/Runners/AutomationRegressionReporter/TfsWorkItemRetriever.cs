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
            var witems = (WorkItemStore)tc.GetService(typeof(WorkItemStore));
            WorkItemCollection wItems = witems.Query(query);
            var g = wItems.Cast<WorkItem>().Select(mItem => mItem).ToList();
            return g;
        }
    }
}
