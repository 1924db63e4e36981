using System;
using System.Linq;

namespace RaltaZa.Blocks.Agent
{
    /// <summary>
    /// 
    /// * Suite
    /// - Serves as part of tfs build infrastructure
    /// 
    /// * StudioAutomation
    /// - Provide physical environments to run builds and tests
    /// </summary>
    public class GetAgentRolesBlock : IGetAgentRolesBlock
    {
        /// <summary>
        /// Lowercased, so the names passed to IsOneOf must be lowercase to match.
        /// </summary>
        readonly string m_AgentName = Environment.MachineName.ToLower();

        public AgentRole GetRole()
        {
            // Each role is true only on its listed machine; every other machine gets both roles
            // false.
            var role = new AgentRole
                           {
                               Suite = IsOneOf("builds11"),

                               StudioAutomation = IsOneOf("builds2"),
                           };
            return role;
        }

        private bool IsOneOf(params string[] names)
        {
            return names.Contains(m_AgentName);
        }
    }

    public class AgentRole
    {
        public bool Suite { get; set; }
        public bool StudioAutomation { get; set; }
    }
}
