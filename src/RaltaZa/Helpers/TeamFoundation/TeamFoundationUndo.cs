/*
 * Undoes pending changes on local files via the first file's workspace, returning Undo's count, or
 * 0 when no workspace is found for that file.
 */
using System.Linq;
using Microsoft.TeamFoundation.Client;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationUndo : ITeamFoundationUndo
    {
        private readonly ITeamFoundationWorkspaceRetriever m_TeamFoundationWorkspaceRetriever;

        public TeamFoundationUndo(ITeamFoundationWorkspaceRetriever teamFoundationWorkspaceRetriever)
        {
            m_TeamFoundationWorkspaceRetriever = teamFoundationWorkspaceRetriever;
        }

        public int Undo(string[] files)
        {
            // An empty array throws in First before the null check is reached.
            var workspace = m_TeamFoundationWorkspaceRetriever.GetWorkspace(files.First());
            return workspace == null ? 0 : workspace.Undo(files);
        }
    }
}
