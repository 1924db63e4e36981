/*
 * Supplies two fixed work-item queries. One returns recent bugs, and the other returns test cases
 * that have a test location and a last test date. Both queries run through the injected query
 * block.
 */
using System.Collections.Generic;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using RaltaZa.Blocks.TFS;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationWorkItemsRetriever : ITeamFoundationWorkItemsRetriever
    {
    	private const string QueryString = @"Select [ID], [State], [Title] " +
										   @" From WorkItems " +
										   @" Where [Work Item Type] = 'Bug' " +
										   @" AND [Created By] <> 'svcaccount' AND [Created Date] > @Today - 7 AND [State] <> 'Cancelled'";

    	private readonly IQueryWorkItemBlock m_QueryworkItem;

        public TeamFoundationWorkItemsRetriever(IQueryWorkItemBlock queryworkItem)
        {
            m_QueryworkItem = queryworkItem;
        }

        public List<WorkItem> GetAllBugs()
        {
            return m_QueryworkItem.QueryForWorkItems(QueryString, null, null);
        }

	    public List<WorkItem> GetAutomatedTestCasesFromMtm()
	    {
			// Both fields must be non-empty, so test cases with no test location or no last test
			// date are left out.
			const string queryString = @"Select [ID]" +
							 @" From WorkItems " +
							 @" Where [Work Item Type] = 'Test Case' " +
							 @" AND [Test Location] <> '' AND [LastTestDate] <> ''";
		    return m_QueryworkItem.QueryForWorkItems(queryString, null, null);
	    }
    }
}
