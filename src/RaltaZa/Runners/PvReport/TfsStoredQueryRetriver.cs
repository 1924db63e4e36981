using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace RaltaZa.Runners.PvReport
{
    public class TfsStoredQueryRetriver : ITfsStoredQueryRetriver
    {
        /// <summary>
        /// Connects anew on every call and searches the whole query tree of the named project.
        /// </summary>
        public QueryDefinition FindQueryItem(string tfsUrl, string projectName, string queryName)
        {
            TfsTeamProjectCollection teamProjectCollection = TfsTeamProjectCollectionFactory.GetTeamProjectCollection(new System.Uri(tfsUrl));
            var service = teamProjectCollection.GetService<WorkItemStore>();
            Project teamProject = service.Projects[projectName];
            return FindQueryItem(queryName, teamProject.QueryHierarchy);
        }

        /// <summary>
        /// Depth-first search that returns the first definition whose name matches exactly, case
        /// included, and null when none does.
        /// </summary>
        static QueryDefinition FindQueryItem(string queryName, QueryItem currentNode)
        {
            // if this is the one we want, return it
            var queryDefinition = currentNode as QueryDefinition;
            if (queryDefinition != null && queryDefinition.Name == queryName)
                return queryDefinition;

            var folder = currentNode as QueryFolder;
            if (folder == null)
                return null; // if it's not a folder, we can't go any deeper

            // otherwise, go through all the children in this folder
            // looking for folders or for a matching item.
            foreach (var queryItem in folder)
            {
                QueryDefinition match = FindQueryItem(queryName, queryItem);
                if (match != null)
                    return match;
            }

            return null;       // we can't find anything
        }
    }
}
