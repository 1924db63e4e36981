/*
 * Lets callers get a new ITeamCityWriter on demand from the injected ITeamCityServiceMessages,
 * without depending on the service-messages library directly.
 */
using JetBrains.TeamCity.ServiceMessages.Write.Special;

namespace RaltaZa.Blocks.Agent
{
    public class TeamCityWriterFactory : ITeamCityWriterFactory
    {
        private readonly ITeamCityServiceMessages m_CityServiceMessages;

        public TeamCityWriterFactory(ITeamCityServiceMessages cityServiceMessages)
        {
            m_CityServiceMessages = cityServiceMessages;
        }

        public ITeamCityWriter CreateTeamCityWriter()
        {
            return m_CityServiceMessages.CreateWriter();
        }
    }
}
