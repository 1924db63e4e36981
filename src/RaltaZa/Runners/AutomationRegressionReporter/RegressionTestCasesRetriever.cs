/*
 * Walks related-work-item links three levels out from one fixed suite work item and returns the
 * ids found at the third level. Each level is fetched by a fresh query built by QueryTfsByIds from
 * the previous level's ids. That method opens a new collection connection on every call. Level
 * lists keep duplicates, and only the root id is ever removed.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace RaltaZa.Runners.AutomationRegressionReporter
{
    public class RegressionTestCasesRetriever : IRegressionTestCasesRetriever
    {
        List<int> IRegressionTestCasesRetriever.AllRegressionTestCases()
        {
            // Root of the walk; it is also the only id in the first query.
            const int regressionTestSuitId = 119262;
            var regressionTestSuit = new List<int>();
            regressionTestSuit.Add(regressionTestSuitId);
            var workitem = QueryTfsByIds(regressionTestSuit);

            var level1 = new List<int>();
            foreach (WorkItem wi in workitem)
            {
                foreach (RelatedLink link in wi.Links.OfType<RelatedLink>())
                {
                    level1.Add(link.RelatedWorkItemId);
                }
            }

            // List.Remove drops only the first occurrence of the root id, so the root is not
            // queried again as its own child. Further copies, if any, stay in the list.
            level1.Remove(regressionTestSuitId);

            var workitem2 = QueryTfsByIds(level1);
            var level2 = new List<int>();
            foreach (WorkItem wi in workitem2)
            {
                foreach (RelatedLink link in wi.Links.OfType<RelatedLink>())
                {
                    level2.Add(link.RelatedWorkItemId);
                }
            }
            // Level 2 is not filtered against earlier levels, so the result can contain ids met
            // before, including links that point back up. This loop's cast-and-null-check keeps
            // the same links as OfType<RelatedLink> does above.
            var workitem3 = QueryTfsByIds(level2);
            var level3 = new List<int>();
            foreach (WorkItem wi in workitem3)
            {
                foreach (var link in wi.Links)
                {
                    var relatedLink = link as RelatedLink;
                    if (relatedLink != null)
                    {
                        level3.Add(relatedLink.RelatedWorkItemId);
                    }
                }
            }
            return level3;
        }

        /// <summary>
        /// With more than one id, the query uses an IN list: [5,9] gives "in (5,9)". Otherwise it
        /// compares with a quoted single value. An empty list also takes this branch, and
        /// FirstOrDefault returns 0, giving "[ID] = '0'".
        /// </summary>
        private static WorkItemCollection QueryTfsByIds(List<int> ids)
        {
            var uri = new System.Uri("http://tfs.example:8080/tfs/Torlato-Collection");
            var tc = new TfsTeamProjectCollection(uri);
            var workItemStore = tc.GetService<WorkItemStore>();
            string query;
            if (ids.Count > 1)
            { 
                query = "Select [State], [Title] From WorkItems Where [ID] in (" + string.Join(",", ids.ToArray()) + ")";
            }
            else
            {
                query = "Select [State], [Title] From WorkItems Where [ID] = '" + ids.FirstOrDefault() + "'";
            }

            return workItemStore.Query(query);
        }
    }
}
