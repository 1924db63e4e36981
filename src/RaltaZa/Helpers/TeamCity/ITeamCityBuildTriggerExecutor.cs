/*
 * Triggers a build on an agent; the bool reports the outcome.
 */
namespace RaltaZa.Helpers.TeamCity
{
    public interface ITeamCityBuildTriggerExecutor
    {
        bool TriggerBuild(string teamCityUrl, string username, string password, string buildConfigId, string agentId);
    }
}
