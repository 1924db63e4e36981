/*
 * Finds the TFS workspace for a given file.
 */
using Microsoft.TeamFoundation.VersionControl.Client;

namespace RaltaZa.Helpers.TeamFoundation
{
	public interface ITeamFoundationWorkspaceRetriever
	{
		Workspace GetWorkspace(string file);
	}
}
