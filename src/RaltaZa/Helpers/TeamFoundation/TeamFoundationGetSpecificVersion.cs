/*
 * Brings a local tree to the state of a given changeset. It resolves the workspace for the root
 * directory, issues a full recursive get of that changeset, and raises RaltaZaFailedException
 * listing every reported failure.
 */
using System.Linq;
using Microsoft.TeamFoundation.VersionControl.Client;
using RaltaZa.Runners;

namespace RaltaZa.Helpers.TeamFoundation
{
	public class TeamFoundationGetSpecificVersion : ITeamFoundationGetSpecificVersion
	{
		private readonly ITeamFoundationWorkspaceRetriever m_TeamFoundationWorkspaceRetriever;

		public TeamFoundationGetSpecificVersion(ITeamFoundationWorkspaceRetriever teamFoundationWorkspaceRetriever)
		{
			m_TeamFoundationWorkspaceRetriever = teamFoundationWorkspaceRetriever;
		}

		public void GetSpecificVersion(string rootDirectory, string changeset, bool forceGet)
		{
			var workspace = m_TeamFoundationWorkspaceRetriever.GetWorkspace(rootDirectory);
			// Overwrite is always set. forceGet also adds GetAll, which downloads items even when
			// the workspace records them as current.
			var options = GetOptions.Overwrite;
			if (forceGet) options |= GetOptions.GetAll;
			
			var status = workspace.Get(new GetRequest(new ItemSpec(rootDirectory, RecursionType.Full), new ChangesetVersionSpec(changeset)), options);
			var failures = status.GetFailures();
			
			if (failures.Any())
			{
				// The failure messages are joined with commas into a single exception message.
				throw new RaltaZaFailedException(string.Join(",", failures.Select(f => f.GetFormattedMessage()).ToArray()));
			}
		}
	}
}
