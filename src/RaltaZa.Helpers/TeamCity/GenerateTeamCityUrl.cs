using System;
using RaltaZa.Helpers.TeamCity.Domain;

namespace RaltaZa.Helpers.TeamCity
{
    /// <summary>
    /// Links to the TeamCity server of the TeamCityServerHost setting.
    /// </summary>
    public class GenerateTeamCityUrl : IGenerateTeamCityUrl
    {
        private readonly ITeamCityConnectionDetails m_ConnectionDetails;

        public GenerateTeamCityUrl(ITeamCityConnectionDetails connectionDetails)
        {
            m_ConnectionDetails = connectionDetails;
        }

        public string ToBuild(long buildId)
        {
            return string.Format("{0}/viewLog.html?buildId={1}", GetTeamCityUrl(), buildId);
        }

        public string GetTeamCityMachine()
        {
            return new Uri(GetTeamCityUrl()).Host;
        }

        public string GetTeamCityUrl()
        {
            return m_ConnectionDetails.ServerHost.TrimEnd('/');
        }
    }
}
