using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace RaltaZa.Blocks.TFS
{
    /// <summary>
    /// Class to query TFS item for query.
    /// </summary>
    public class QueryWorkItem : IQueryWorkItemBlock
    {
        /// <summary>
        /// Function to query TFS item for query.
        /// </summary>
        /// <param name="query">The query string to query TFS WorkItemStore.</param>
        /// <param name="tfsTeamProjectCollection">TFS team project collection.</param>
        /// <param name="context">context of the query.</param>
        /// <returns>list of work item that qill be return from TFS query.</returns>
        public List<WorkItem> QueryForWorkItems(string query, string tfsTeamProjectCollection = null, Dictionary<string, string> context = null)
        {
            // A null collection falls back to the built-in collection URL.
            var defaultTfsTeamProjectCollection = tfsTeamProjectCollection ?? "http://tfs.example:8080/tfs/Torlato-Collection";
            // A new connection is made on every call.
            var team = new TfsTeamProjectCollection(new Uri(defaultTfsTeamProjectCollection));
            var service = (WorkItemStore)team.GetService(typeof(WorkItemStore));
            // context supplies values for variables used in the query text. Null supplies none.
            var items = service.Query(query, context);
            return items.Cast<WorkItem>().Select(workItem => workItem).ToList();
        }
    }
}
