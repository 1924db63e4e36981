/*
 * Gets the latest server version of each listed local file, one request per file, through the
 * workspace of the first file.
 */
using System.Linq;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationGet : ITeamFoundationGet
    {
        private readonly ITeamFoundationWorkspaceRetriever m_TeamFoundationWorkspaceRetriever;

        public TeamFoundationGet(ITeamFoundationWorkspaceRetriever teamFoundationWorkspaceRetriever)
        {
            m_TeamFoundationWorkspaceRetriever = teamFoundationWorkspaceRetriever;
        }

        public void Get(string[] files)
        {
            var workspace = m_TeamFoundationWorkspaceRetriever.GetWorkspace(files.First());
            // Each local path is mapped to its server path first, and RecursionType.None limits
            // the get to that one item.
            foreach (var file in files)
                workspace.Get(new GetRequest(new ItemSpec(workspace.GetServerItemForLocalItem(file), RecursionType.None), VersionSpec.Latest), GetOptions.None);
        }
    }
}
