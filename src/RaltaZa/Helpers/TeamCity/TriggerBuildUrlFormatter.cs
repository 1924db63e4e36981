/*
 * Builds TeamCity httpAuth URLs that queue a build configuration. The base overload trims trailing
 * slashes from the server URL and URL-encodes the configuration id, and the other overloads add
 * one optional query parameter to that base.
 */
using System.Web;

namespace RaltaZa.Helpers.TeamCity
{
    public class TriggerBuildUrlFormatter : ITriggerBuildUrlFormatter
    {
        public string CreateTriggerBuildRestUrl(string teamCityUrl, string buildConfigId)
        {
            return string.Format("{0}/httpAuth/action.html?add2Queue={1}", teamCityUrl.TrimEnd('/'), HttpUtility.UrlEncode(buildConfigId));
        }

        public string CreateTriggerBuildRestUrl(string teamCityUrl, string buildConfigId, string agentId)
        {
            var url = CreateTriggerBuildRestUrl(teamCityUrl, buildConfigId);
            // An agent is added only when agentId is neither null nor empty, and its value is
            // URL-encoded.
            return string.IsNullOrEmpty(agentId) ? url : url + "&agentId=" + HttpUtility.UrlEncode(agentId);
        }

        public string CreateTriggerBuildRestUrl(string teamCityUrl, string buildConfigId, bool allEnabledCompatible)
        {
            var url = CreateTriggerBuildRestUrl(teamCityUrl, buildConfigId);
            // When the flag is false the URL stays unchanged, and no "=false" parameter is ever
            // added.
            return allEnabledCompatible ? url + "&allEnabledCompatible=true" : url;
        }
    }
}
