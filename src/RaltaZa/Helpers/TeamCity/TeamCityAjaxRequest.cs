/*
 * Disables a TeamCity agent with a POST to the web UI's ajax.html, authenticated as the configured
 * user. It asks TeamCity to restore the agent's status after the given number of minutes.
 */
using System;
using System.Net;
using System.Text;
using RaltaZa.Helpers.TeamCity.Domain;

namespace RaltaZa.Helpers.TeamCity
{
    /// <summary>
    /// Calls of the TeamCity web UI (ajax.html) that the REST API lacks, with the user of the settings.
    /// </summary>
    public class TeamCityAjaxRequest : ITeamCityAjaxRequest
    {
        private readonly ITeamCityConnectionDetails m_ConnectionDetails;

        public TeamCityAjaxRequest(ITeamCityConnectionDetails connectionDetails)
        {
            m_ConnectionDetails = connectionDetails;
        }

        public void DisableAgent(int agentId, int restoreStatusMinutes, string reason = "")
        {
            // The reason is URL-escaped, and null counts as empty, so a comment containing spaces
            // or "&" keeps the query string intact.
            var url = string.Format("{0}/httpAuth/ajax.html?changeAgentStatus=true&agentId={1}&status=false&comment={2}&restoreStatusAfterMinutes={3}",
                m_ConnectionDetails.ServerHost.TrimEnd('/'), agentId, Uri.EscapeDataString(reason ?? ""), restoreStatusMinutes);
            using (var client = new WebClient())
            {
                var credentials = Encoding.UTF8.GetBytes(m_ConnectionDetails.Username + ":" + m_ConnectionDetails.Password);
                // Setting the Basic header by hand sends the credentials with the first request
                // instead of waiting for a challenge.
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(credentials);
                client.UploadString(url, "");
            }
        }
    }
}
