/*
 * Triggers a TeamCity build through the REST API: the formatter builds the trigger URL from
 * server, configuration and agent, the factory makes an authenticated client for that URL, and the
 * executor sends the request.
 */
using RaltaZa.Helpers.RestApi;

namespace RaltaZa.Helpers.TeamCity
{
    public class TeamCityBuildTriggerExecutor : ITeamCityBuildTriggerExecutor
    {
        private readonly ITriggerBuildUrlFormatter m_TriggerBuildUrlFormatter;
        private readonly IRestClientFactory m_RestClientFactory;
        private readonly IRestClientExecutor m_RestClientExecutor;

        public TeamCityBuildTriggerExecutor(ITriggerBuildUrlFormatter triggerBuildUrlFormatter, IRestClientFactory restClientFactory, IRestClientExecutor restClientExecutor)
        {
            m_TriggerBuildUrlFormatter = triggerBuildUrlFormatter;
            m_RestClientFactory = restClientFactory;
            m_RestClientExecutor = restClientExecutor;
        }

        public bool TriggerBuild(string teamCityUrl, string username, string password, string buildConfigId, string agentId)
        {
            string url = m_TriggerBuildUrlFormatter.CreateTriggerBuildRestUrl(teamCityUrl, buildConfigId, agentId);
            var restClient = m_RestClientFactory.CreateRestClient(url, username, password);
            // The request is sent as GET; only the success flag is returned, so callers see no
            // status or body and a failure just yields false.
            var restClientResult = m_RestClientExecutor.ExecuteGetMethod(restClient);

            return restClientResult.IsSuccess;
        }
    }
}
