// Stand-in for TeamCitySharp's Agents: GET /app/rest/agents.
using System.Collections.Generic;
using TeamCitySharp.Connection;
using TeamCitySharp.DomainEntities;

namespace TeamCitySharp.ActionTypes
{
    internal class Agents : IAgents
    {
        private readonly TeamCityCaller m_Caller;

        public Agents(TeamCityCaller caller)
        {
            m_Caller = caller;
        }

        public List<Agent> All()
        {
            var agents = m_Caller.Get<AgentList>("/app/rest/agents");
            return agents == null ? new List<Agent>() : agents.Agent;
        }

        private class AgentList
        {
            public List<Agent> Agent { get; set; } = new List<Agent>();
        }
    }
}
