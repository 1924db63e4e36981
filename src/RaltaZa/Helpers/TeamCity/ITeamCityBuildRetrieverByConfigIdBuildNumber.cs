/*
 * Looks up a TeamCitySharp build by configuration id and build number string.
 */
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Helpers.TeamCity
{
    public interface ITeamCityBuildRetrieverByConfigIdBuildNumber
    {
        Build GetBuildByBuildConfigurationIdAndBuildNumber(string buildConfigId, string buildNumber);
    }
}
