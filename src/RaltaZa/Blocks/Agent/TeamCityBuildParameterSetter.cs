/*
 * Sets a TeamCity build parameter: it logs the name and value, asks the factory for a writer, and
 * emits the parameter through that writer.
 */
using RaltaZa.Logging;

namespace RaltaZa.Blocks.Agent
{
    public class TeamCityBuildParameterSetter : ITeamCityBuildParameterSetter
    {
        private readonly IRaltaZaLogger m_Log;
        private readonly ITeamCityWriterFactory m_TeamCityWriterFactory;

        public TeamCityBuildParameterSetter(ITeamCityWriterFactory teamCityWriterFactory, IRaltaZaLogger log)
        {
            m_TeamCityWriterFactory = teamCityWriterFactory;
            m_Log = log;
        }

        public void SetTeamcityBuildParameter(string parameterName, string parameterValue)
        {
            m_Log.Info("Setting TeamCity build parameter '{0}' to value '{1}'", parameterName, parameterValue);
            // A new writer is created on every call, so no writer state carries over from one
            // parameter setting to the next.
            var writer = m_TeamCityWriterFactory.CreateTeamCityWriter();
            writer.WriteBuildParameter(parameterName, parameterValue);
        }
    }
}
