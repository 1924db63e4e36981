/*
 * Opens a connection to a fixed team project collection address, gets its WorkItemStore service
 * and wraps it. Each call creates a new connection and a new wrapper.
 */
using System;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationWorkItemsStoreFactory : ITeamFoundationWorkItemsStoreFactory
    {
        public ITeamFoundationWorkItemsStore GetWorkItemStoreWrapper()
        {
            var teamProjCol = new TfsTeamProjectCollection(new Uri("http://tfs-server.example:8080/tfs"));
            var workItemStore = teamProjCol.GetService<WorkItemStore>();

            return new TeamFoundationWorkItemsStore(workItemStore);
        }
    }
}
