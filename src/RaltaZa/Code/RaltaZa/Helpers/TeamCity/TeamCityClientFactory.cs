using RaltaZa.Helpers.TeamCity.Domain;
using TeamCitySharp;

namespace RaltaZa.Helpers.TeamCity
{
    public class TeamCityClientFactory : ITeamCityClientFactory
    {
        public ITeamCityClient CreateTeamCityClient(ITeamCityConnectionDetails teamCityConnectionDetails)
        {
            var teamCityClient = new TeamCityClient(teamCityConnectionDetails.ServerHost, false);
            teamCityClient.Connect(teamCityConnectionDetails.Username, teamCityConnectionDetails.Password);
            return teamCityClient;
        }
    }
}
