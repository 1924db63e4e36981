/*
 * Fetches a list of TeamCity agents, using a URL and credentials.
 */
using System.Collections.Generic;
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Helpers.TeamCity
{
    public interface IMultipleAgentsRetriever
    {
        List<Agent> Retrieve(string teamCityUrl, string userName, string password);
    }
}
