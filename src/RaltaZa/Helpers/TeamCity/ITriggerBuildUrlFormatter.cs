/*
 * Builds the REST URL that triggers a build for a configuration, either plain, for one agent id,
 * or with an all-enabled-compatible flag.
 */
using System.Web;

namespace RaltaZa.Helpers.TeamCity
{
    public interface ITriggerBuildUrlFormatter
    {
        string CreateTriggerBuildRestUrl(string teamCityUrl, string buildConfigId);
        string CreateTriggerBuildRestUrl(string teamCityUrl, string buildConfigId, string agentId);
        string CreateTriggerBuildRestUrl(string teamCityUrl, string buildConfigId, bool allEnabledCompatible);
    }
}
