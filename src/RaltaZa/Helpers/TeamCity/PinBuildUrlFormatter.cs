/*
 * Builds the TeamCity REST address that pins a build by id: host <host>/ and id 42 give
 * <host>/httpAuth/app/rest/builds/id:42/pin. TrimEnd strips trailing slashes so no double slash
 * appears.
 */
using RaltaZa.Helpers.TeamCity.Domain;

namespace RaltaZa.Helpers.TeamCity
{
    public class PinBuildUrlFormatter : IPinBuildUrlFormatter
    {
        private readonly ITeamCityConnectionDetails m_ConnectionDetails;

        public PinBuildUrlFormatter(ITeamCityConnectionDetails connectionDetails)
        {
            m_ConnectionDetails = connectionDetails;
        }

        public string CreateUrl(long buildId)
        {
            return string.Format("{0}/httpAuth/app/rest/builds/id:{1}/pin", m_ConnectionDetails.ServerHost.TrimEnd('/'), buildId);
        }
    }
}
