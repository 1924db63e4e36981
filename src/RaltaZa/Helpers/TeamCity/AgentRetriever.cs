/*
 * Finds one TeamCity agent by name by fetching the full agent list through the injected
 * multi-agent retriever and picking the first match, or throwing AgentNotFoundException when there
 * is none.
 */
using System.Linq;
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Helpers.TeamCity
{
    public class AgentRetriever : IAgentRetriever
    {
        private readonly IMultipleAgentsRetriever m_MultipleAgentsRetriever;

        public AgentRetriever(IMultipleAgentsRetriever multipleAgentsRetriever)
        {
            m_MultipleAgentsRetriever = multipleAgentsRetriever;
        }

        public Agent RetrieveAgent(string teamCityUrl, string userName, string password, string agentName)
        {
            var agents = m_MultipleAgentsRetriever.Retrieve(teamCityUrl, userName, password);
            // Names are compared ignoring case under the invariant culture, so "Build01" matches
            // "build01"; if several agents match, the first in list order wins.
            var agent = agents.FirstOrDefault(a => string.Compare(a.Name, agentName, System.StringComparison.InvariantCultureIgnoreCase) == 0);
            if (agent == null)
            {
                throw new AgentNotFoundException($"Agent with name {agentName} was not found");
            }

            return agent;
        }
    }
}
