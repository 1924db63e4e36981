/*
 * Fetches a TeamCity agent by name, using a URL and credentials.
 */
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Helpers.TeamCity
{
    public interface IAgentRetriever
    {
        Agent RetrieveAgent(string teamCityUrl, string userName, string password, string agentName);
    }
}
