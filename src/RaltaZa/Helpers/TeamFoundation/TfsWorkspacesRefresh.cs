/*
 * Connects to a fixed TFS collection and lists the version-control workspaces owned by the current
 * user on this machine, logging each workspace's name and owner.
 */
using System;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
using RaltaZa.Logging;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TfsWorkspacesRefresh : ITfsWorkspacesRefresh
    {
        private readonly IRaltaZaLogger m_Logger;

        public TfsWorkspacesRefresh(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }

        public void Run()
        {
            // The using block disposes the collection connection once the listing is done.
            using (var tfs = new TfsTeamProjectCollection(new Uri("http://tfs.example:8080/tfs")))
            {
                // A null workspace name matches every workspace of that owner and computer.
                var workspaces = tfs.GetService<VersionControlServer>().QueryWorkspaces(null, Environment.UserName, Environment.MachineName);
                foreach (var workspace in workspaces)
                {
                    m_Logger.Info("TFS workspace {0} of {1} refreshed", workspace.Name, workspace.OwnerName);
                }
            }
        }
    }
}
