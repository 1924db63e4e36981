// Stand-in for FluentTc's IAgentHavingBuilder (and its builder): selects agents, as a TeamCity agent locator.
using System.Collections.Generic;
using TeamCitySharp.Connection;

namespace FluentTc.Locators
{
    public interface IAgentHavingBuilder
    {
        IAgentHavingBuilder Name(string agentName);
    }

    internal class AgentHavingBuilder : IAgentHavingBuilder
    {
        private readonly List<string> m_Dimensions = new List<string>();

        public IAgentHavingBuilder Name(string agentName)
        {
            m_Dimensions.Add(TeamCityCaller.Dimension("name", agentName));
            return this;
        }

        public string GetLocator()
        {
            return string.Join(",", m_Dimensions);
        }
    }
}
