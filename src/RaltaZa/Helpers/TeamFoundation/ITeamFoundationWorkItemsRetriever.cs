/*
 * Fetches all bug work items and all automated test case work items from Mtm.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using System.Collections.Generic;

namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ITeamFoundationWorkItemsRetriever
    {
        List<WorkItem> GetAllBugs();
        List<WorkItem> GetAutomatedTestCasesFromMtm();
    }
}
