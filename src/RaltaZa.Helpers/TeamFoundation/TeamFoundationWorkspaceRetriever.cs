using System;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationWorkspaceRetriever : ITeamFoundationWorkspaceRetriever
    {
        public Workspace GetWorkspace(string file)
        {
            var tfs = new TfsTeamProjectCollection(new Uri(TeamFoundationConsts.TeamFoundationServerUrl));
            return tfs.GetService<VersionControlServer>().GetWorkspace(file);
        }
    }
}
