/*
 * Finds a stored TFS QueryDefinition by server URL, project name and query name.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace RaltaZa.Runners.PvReport
{
    public interface ITfsStoredQueryRetriver
    {
        QueryDefinition FindQueryItem(string tfsUrl, string projectName, string queryName);
    }
}
