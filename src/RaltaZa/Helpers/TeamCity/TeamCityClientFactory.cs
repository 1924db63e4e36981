/*
 * Creates a TeamCity client that is already connected. The configured server address is split into
 * the parts the client constructor takes, and the client then signs in with the configured user.
 */
using System;
using RaltaZa.Helpers.TeamCity.Domain;
using TeamCitySharp;

namespace RaltaZa.Helpers.TeamCity
{
    public class TeamCityClientFactory : ITeamCityClientFactory
    {
        public ITeamCityClient CreateTeamCityClient(ITeamCityConnectionDetails teamCityConnectionDetails)
        {
            // new Uri throws UriFormatException when ServerHost is not an absolute URI. For
            // example, a scheme of https with authority host:8443 and path /tc/ gives
            // "host:8443/tc" below, with SSL turned on.
            var serverUri = new Uri(teamCityConnectionDetails.ServerHost);
            var teamCityClient = new TeamCityClient(serverUri.Authority + serverUri.AbsolutePath.TrimEnd('/'), serverUri.Scheme == Uri.UriSchemeHttps);
            teamCityClient.Connect(teamCityConnectionDetails.Username, teamCityConnectionDetails.Password);
            return teamCityClient;
        }
    }
}
