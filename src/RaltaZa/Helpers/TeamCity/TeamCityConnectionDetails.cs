/*
 * Serves the TeamCity server address, credentials, ping branch and ping rate. Each property reads
 * the matching setting from RaltaZaAppSettings.Instance on every access, and nothing is cached
 * here, so each caller sees whatever that setting returns at that moment.
 */
using RaltaZa.Helpers.TeamCity.Domain;

namespace RaltaZa.Helpers.TeamCity
{
    public class TeamCityConnectionDetails : ITeamCityConnectionDetails
    {
        public string ServerHost
        {
            get { return RaltaZaAppSettings.Instance.TeamCityServerHost.Value; }
        }

        public string Username
        {
            get { return RaltaZaAppSettings.Instance.TeamCityUser.Value; }
        }

        public string Password
        {
            get { return RaltaZaAppSettings.Instance.TeamCityPassword.Value; }
        }

        public string PingBranch
        {
            get { return RaltaZaAppSettings.Instance.TeamCityPingBranch.Value; }
        }

        public int PingRateMilliSeconds
        {
            get { return RaltaZaAppSettings.Instance.TeamCityPingRateMilliSeconds.Value; }
        }
    }
}
