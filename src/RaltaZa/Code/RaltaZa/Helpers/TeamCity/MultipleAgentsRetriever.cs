using System.Collections.Generic;
using TeamCitySharp;
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Helpers.TeamCity
{
    public class MultipleAgentsRetriever : IMultipleAgentsRetriever
    {
        public List<Agent> Retrieve(string teamCityUrl, string userName, string password)
        {
            var teamCity = new TeamCityClient(teamCityUrl, false);
            teamCity.Connect(userName, password);
            var agents = teamCity.Agents.All();
            return agents;
        }
    }
}
