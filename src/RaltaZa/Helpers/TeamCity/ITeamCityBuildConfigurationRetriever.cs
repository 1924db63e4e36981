/*
 * Fetches a TeamCitySharp build configuration by its id.
 */
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Helpers.TeamCity
{
    public interface ITeamCityBuildConfigurationRetriever
    {
        BuildConfig GetBuildConfig(string buildConfigId);
    }
}
