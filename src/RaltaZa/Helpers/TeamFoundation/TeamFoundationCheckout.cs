/*
 * Marks local files for edit in the TFS workspace found from the first file, either just the named
 * items or everything beneath them, returning PendEdit's result.
 */
using System.Linq;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationCheckout : ITeamFoundationCheckout
    {
        private readonly ITeamFoundationWorkspaceRetriever m_TeamFoundationWorkspaceRetriever;

        public TeamFoundationCheckout(ITeamFoundationWorkspaceRetriever teamFoundationWorkspaceRetriever)
        {
            m_TeamFoundationWorkspaceRetriever = teamFoundationWorkspaceRetriever;
        }

        public int Checkout(string[] files)
        {
            var workspace = m_TeamFoundationWorkspaceRetriever.GetWorkspace(files.First());
            return workspace.PendEdit(files);
        }

        public int CheckoutRecursively(params string[] files)
        {
            var workspace = m_TeamFoundationWorkspaceRetriever.GetWorkspace(files.First());
            // RecursionType.Full extends the edit to every item under each given folder.
            return workspace.PendEdit(files, RecursionType.Full);
        }
    }
}
