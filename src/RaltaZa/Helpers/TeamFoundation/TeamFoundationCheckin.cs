/*
 * Checks in pending changes for a set of local files through the TFS workspace owning the first
 * file, returning the changeset number, or 0 when nothing is pending.
 */
using System.Linq;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationCheckin : ITeamFoundationCheckin
    {
        private readonly ITeamFoundationWorkspaceRetriever m_TeamFoundationWorkspaceRetriever;

        public TeamFoundationCheckin(ITeamFoundationWorkspaceRetriever teamFoundationWorkspaceRetriever)
        {
            m_TeamFoundationWorkspaceRetriever = teamFoundationWorkspaceRetriever;
        }

        public int Checkin(string[] files, string comment)
        {
            // All files are assumed to share the first file's workspace; an empty array makes
            // First throw.
            var workspace = m_TeamFoundationWorkspaceRetriever.GetWorkspace(files.First());
            var pendingChanges = workspace.GetPendingChanges(files);
            if (pendingChanges.Any())
                return workspace.CheckIn(pendingChanges, comment);
            else
                return 0;
        }
    }
}
