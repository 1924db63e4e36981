/*
 * Runs the PinBuild, TriggerBuild and TeamCityQueueCleaner runners, and one agent-disable AJAX
 * call, against a TeamCityServerStandIn. Each test seeds the server's JSON collections, acts on
 * them, then reads the collections back to check the result. The constructor writes the agents,
 * projects and build types that all tests share, and Dispose releases the server afterwards. Most
 * tests build their runner through RunManager.GetRunner from an args object and a runner type,
 * then call Execute.
 */
using System;
using System.IO;
using System.Linq;
using RaltaZa.Helpers;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Runners.BuildPerClassCopier;
using RaltaZa.Runners.PinBuild;
using RaltaZa.Runners.TriggerBuild;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    /// <summary>
    /// PinBuild, TriggerBuild and TeamCityQueueCleaner against the TeamCity stand-in, started on the port of the TeamCityServerHost setting.
    /// </summary>
    public class TeamCityRunnerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each Fact, so each test gets its own
        /// server and its own seeded data.
        /// </summary>
        private readonly TeamCityServerStandIn m_TeamCity = new TeamCityServerStandIn();

        public TeamCityRunnerTests()
        {
            m_TeamCity.Write("agents.json", "[{id:7,name:'agent1'}]");
            m_TeamCity.Write("projects.json", "[{id:'Trunk'}]");
            // There are three build types but only two belong to project Trunk, so a run that
            // triggers the whole project can show that Other is left out.
            m_TeamCity.Write("buildTypes.json", "[{id:'Trunk_Red_A',projectId:'Trunk'},{id:'Trunk_Green_B',projectId:'Trunk'},{id:'Other',projectId:'Other'}]");
        }

        public void Dispose()
        {
            m_TeamCity.Dispose();
        }

        [Fact]
        public void PinBuild_PinsTheBuildAndAddsTheTag()
        {
            // The build already carries the tag old, so the tag assertion below shows that the new
            // tag is appended after it rather than replacing it.
            m_TeamCity.Write("builds.json", "[{id:42,buildTypeId:'Trunk_Red_A',tags:['old']}]");

            RunManager.GetRunner(new PinBuildArgs { User = "u", Password = "p", BuildId = 42, Tag = "good" }, typeof(PinBuildRunner)).Execute();

            var build = m_TeamCity.Read("builds")[0];
            Assert.True((bool)build["pinned"]);
            Assert.Equal(new[] { "old", "good" }, build["tags"].ToObject<string[]>());
        }

        [Fact]
        public void TriggerBuild_WithoutAgentName_QueuesEachBuildTypeOfTheProject()
        {
            RunManager.GetRunner(new TriggerBuildArgs { ProjectId = "Trunk" }, typeof(TriggerBuildRunner)).Execute();

            var queue = m_TeamCity.Read("buildQueue");
            // The expected order follows the order of buildTypes.json, and Other is missing
            // because its projectId is not Trunk.
            Assert.Equal(new[] { "Trunk_Red_A", "Trunk_Green_B" }, queue.Select(b => (string)b["buildTypeId"]));
            // No AgentName was given, so no queued entry names an agent.
            Assert.All(queue, b => Assert.Null(b["agent"]));
        }

        [Fact]
        public void TriggerBuild_UnknownAgent_FailsBeforeTriggering()
        {
            // The only seeded agent is agent1, so the lookup of agent9 has to fail.
            var runner = RunManager.GetRunner(new TriggerBuildArgs { BuildConfigId = "Other", AgentName = "agent9" }, typeof(TriggerBuildRunner));

            var exception = Assert.Throws<AgentNotFoundException>(() => runner.Execute());

            Assert.Contains("agent9", exception.Message);
            // The queue is still empty, which shows that the agent is looked up before anything is
            // queued.
            Assert.Empty(m_TeamCity.Read("buildQueue"));
        }

        [Fact]
        public void TeamCityQueueCleaner_RemovesTheQueuedBuildsOfMatchingConfigurations()
        {
            m_TeamCity.Write("buildQueue.json", "[{id:11,buildTypeId:'Trunk_Red_A'},{id:12,buildTypeId:'Trunk_Green_B'}]");
            // The lower-case red still matches Trunk_Red_A, so the match ignores case;
            // Trunk_Green_B does not contain red.
            var args = new TeamCityQueueCleanerArgs { PartOfBuildConfigurationId = "red", RemoveFromQueue = true };

            RunManager.GetRunner(args, typeof(TeamCityQueueCleaner)).Execute();

            // Only entry 12, the Green configuration, is left in the queue.
            Assert.Equal(new[] { 12L }, m_TeamCity.Read("buildQueue").Select(b => (long)b["id"]));
        }

        [Fact]
        public void TeamCityAjaxRequest_DisablesTheAgentUntilItsRestoreTime()
        {
            // Agent 7 is the seeded agent1, and the second argument comes back as
            // restoreStatusAfterMinutes, stored as the string 1.
            new TeamCityAjaxRequest(new TeamCityConnectionDetails()).DisableAgent(7, 1, "Agent restarting after maintenance");

            var agent = m_TeamCity.Read("agents")[0];
            Assert.False((bool)agent["enabled"]);
            Assert.Equal("Agent restarting after maintenance", (string)agent["enabledInfo"]["comment"]);
            Assert.Equal("1", (string)agent["enabledInfo"]["restoreStatusAfterMinutes"]);
        }
    }
}
