/*
 * QueryForWorkItems returns TFS WorkItem objects for a query; the collection and context are
 * optional and default to null.
 */
using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace RaltaZa.Blocks.TFS
{
    [Intercept("LoggingInterceptor")]
    public interface IQueryWorkItemBlock
    {
        List<WorkItem> QueryForWorkItems(string query, string tfsTeamProjectCollection = null,
            Dictionary<string, string> context = null);
    }
}
