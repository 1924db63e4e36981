/*
 * Builds TeamCity links from the TeamCityServerHost setting with trailing slashes trimmed, so a
 * setting ending in "/" does not produce "//viewLog.html".
 */
using System;

namespace RaltaZa.Helpers.TeamCity
{
    /// <summary>
    /// Links to the TeamCity server of the TeamCityServerHost setting.
    /// </summary>
    public class GenerateTeamCityUrl : IGenerateTeamCityUrl
    {
        public string ToBuild(long buildId)
        {
            return string.Format("{0}/viewLog.html?buildId={1}", GetTeamCityUrl(), buildId);
        }

        public string GetTeamCityMachine()
        {
            // The setting must be an absolute URL; Uri throws on a bare host name.
            return new Uri(GetTeamCityUrl()).Host;
        }

        public string GetTeamCityUrl()
        {
            return RaltaZaAppSettings.Instance.TeamCityServerHost.Value.TrimEnd('/');
        }
    }
}
