/*
 * Creates a TeamCitySharp client from connection details: host, credentials and ping settings.
 */
using RaltaZa.Helpers.TeamCity.Domain;
using TeamCitySharp;

namespace RaltaZa.Helpers.TeamCity
{
    public interface ITeamCityClientFactory
    {
        ITeamCityClient CreateTeamCityClient(ITeamCityConnectionDetails teamCityConnectionDetails);
    }
}
