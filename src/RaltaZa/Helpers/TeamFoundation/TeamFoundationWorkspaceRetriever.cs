/*
 * Connects to a fixed TFS collection on each call and asks its version control server for the
 * workspace that maps the given local file.
 */
using System;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationWorkspaceRetriever : ITeamFoundationWorkspaceRetriever
    {
        public Workspace GetWorkspace(string file)
        {
            var tfs = new TfsTeamProjectCollection(new Uri("http://tfs.example:8080/tfs"));
            return tfs.GetService<VersionControlServer>().GetWorkspace(file);
        }
    }
}
