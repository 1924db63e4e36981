/*
 * Lists all TeamCity agents via TeamCitySharp, creating and logging in a new client on every call.
 */
using System;
using System.Collections.Generic;
using TeamCitySharp;
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Helpers.TeamCity
{
    public class MultipleAgentsRetriever : IMultipleAgentsRetriever
    {
        public List<Agent> Retrieve(string teamCityUrl, string userName, string password)
        {
            var serverUri = new Uri(teamCityUrl);
            // Authority "host:8443" plus path "/tc/" gives "host:8443/tc"; SSL is used only for
            // https URLs.
            var teamCity = new TeamCityClient(serverUri.Authority + serverUri.AbsolutePath.TrimEnd('/'), serverUri.Scheme == Uri.UriSchemeHttps);
            teamCity.Connect(userName, password);
            return teamCity.Agents.All();
        }
    }
}
