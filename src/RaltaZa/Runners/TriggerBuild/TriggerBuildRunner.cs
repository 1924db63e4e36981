/*
 * Triggers TeamCity builds from command-line arguments: either one build configuration or every
 * configuration of a project, optionally pinned to an agent looked up by name. The agent id is
 * resolved once and reused for each trigger, and each trigger failure is logged and rethrown as
 * RaltaZaFailedException.
 */
using System;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Helpers.TeamCity.Domain;
using RaltaZa.Logging;
using TeamCitySharp;
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Runners.TriggerBuild
{
    [Intercept("LoggingInterceptor")]
    public class TriggerBuildRunner : IRunner
    {
        private readonly ITriggerBuildArgs m_Args;
        private readonly IAgentRetriever m_AgentRetriever;
        private readonly ITeamCityClientFactory m_TeamCityClientFactory;
        private readonly IRaltaZaLogger m_Logger;
        private readonly ITeamCityConnectionDetails m_TeamCityConnectionDetails;

        public TriggerBuildRunner(ITriggerBuildArgs args, 
            IAgentRetriever agentRetriever, 
            ITeamCityClientFactory teamCityClientFactory, 
            IRaltaZaLogger logger,
            ITeamCityConnectionDetails teamCityConnectionDetails)
        {
            m_Args = args;
            m_AgentRetriever = agentRetriever;
            m_TeamCityClientFactory = teamCityClientFactory;
            m_Logger = logger;
            m_TeamCityConnectionDetails = teamCityConnectionDetails;
        }

        public void Execute()
        {
            // Stays null when no agent name is given, which later lets TeamCity run the build on
            // any agent.
            string agentId = null;

            // Checked before the TeamCity client is created, so a run with neither id fails first.
            if (String.IsNullOrEmpty(m_Args.BuildConfigId) && String.IsNullOrEmpty(m_Args.ProjectId))
                throw new RaltaZaFailedException("Please specify BuildConfigId or ProjectId or both");

            var teamCityClient = m_TeamCityClientFactory.CreateTeamCityClient(m_TeamCityConnectionDetails);

            if (!String.IsNullOrEmpty(m_Args.AgentName))
            {
                // The lookup uses the same connection details; an unknown name raises
                // AgentNotFoundException, which is not wrapped.
                agentId =
                    m_AgentRetriever.RetrieveAgent(
                            m_TeamCityConnectionDetails.ServerHost, m_TeamCityConnectionDetails.Username,
                            m_TeamCityConnectionDetails.Password, m_Args.AgentName).Id;
            }
            // If both ids are given, BuildConfigId wins and ProjectId is ignored.
            if (!String.IsNullOrEmpty(m_Args.BuildConfigId))
            {
                RunBuildConfig(m_Args.BuildConfigId, agentId, teamCityClient);
            }
            else if (!String.IsNullOrEmpty(m_Args.ProjectId))
            {
                var project = teamCityClient.Projects.ById(m_Args.ProjectId);
                // Configurations are triggered one by one in the order TeamCity lists them; the
                // first failure stops the loop and leaves later ones untriggered.
                foreach (BuildConfig buildConfig in project.BuildTypes.BuildType)
                    RunBuildConfig(buildConfig.Id, agentId, teamCityClient);
            }
            else
            {
                throw new RaltaZaFailedException("Please specify BuildConfigId or ProjectId or both");
            }
        }

        private void RunBuildConfig(string buildConfigId, string agentId, ITeamCityClient teamCityClient)
        {
            m_Logger.Info("Triggering build configuration id {0} on agent id {1}", buildConfigId, agentId ?? "ANY");
            try
            {
                // Without an agent TeamCity picks one; otherwise the id string is parsed as an
                // int, so a non-numeric id throws here and is wrapped below.
                if (agentId == null)
                    teamCityClient.BuildConfigs.TriggerBuildConfiguration(buildConfigId);
                else
                    teamCityClient.BuildConfigs.TriggerBuildConfiguration(buildConfigId, int.Parse(agentId));
            }
            catch (Exception ex)
            {
                // The original exception is logged here; the thrown RaltaZaFailedException carries
                // only the fixed reason "Trigger Error".
                m_Logger.Error($"Error triggering build configuration id {buildConfigId} on agent id {agentId ?? "ANY"}", ex);
                throw new RaltaZaFailedException("Trigger Error");
            }
        }

        public string Name
        {
            get { return GetType().Name; }
        }
    }
}
