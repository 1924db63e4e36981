/*
 * Gets the source changes of one TeamCity build by its id. Every call asks the factory for a newly
 * connected client built from the current connection details, then returns the list that the
 * client's Changes API gives for that build.
 */
using System.Collections.Generic;
using RaltaZa.Helpers.TeamCity.Domain;
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Helpers.TeamCity
{
    public class TeamCityChangesRetriever : ITeamCityChangesRetriever
    {
        private readonly ITeamCityClientFactory m_TeamCityClientFactory;
        private readonly ITeamCityConnectionDetails m_TeamCityConnectionDetails;

        public TeamCityChangesRetriever(ITeamCityClientFactory teamCityClientFactory, ITeamCityConnectionDetails teamCityConnectionDetails)
        {
            m_TeamCityClientFactory = teamCityClientFactory;
            m_TeamCityConnectionDetails = teamCityConnectionDetails;
        }

        public IList<Change> GetChangesByBuildId(long buildId)
        {
            return m_TeamCityClientFactory.CreateTeamCityClient(m_TeamCityConnectionDetails).Changes.ByBuildId(buildId);
        }
    }
}
