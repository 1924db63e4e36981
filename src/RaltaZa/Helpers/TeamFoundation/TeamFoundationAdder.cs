/*
 * Queues new files for addition to version control in the workspace that maps them. It returns the
 * count the workspace reports for the pended adds.
 */
using System.Linq;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace RaltaZa.Helpers.TeamFoundation
{
	public class TeamFoundationAdder : ITeamFoundationAdder
	{
		private readonly ITeamFoundationWorkspaceRetriever m_TeamFoundationWorkspaceRetriever;

		public TeamFoundationAdder(ITeamFoundationWorkspaceRetriever teamFoundationWorkspaceRetriever)
		{
			m_TeamFoundationWorkspaceRetriever = teamFoundationWorkspaceRetriever;
		}

		public int AddFiles(string[] files)
		{
			// The workspace is chosen from the first file only, so every file is assumed to belong
			// to that workspace. An empty array makes First throw.
			var workspace = m_TeamFoundationWorkspaceRetriever.GetWorkspace(files.First());
			return workspace.PendAdd(files);
		}
	}
}
