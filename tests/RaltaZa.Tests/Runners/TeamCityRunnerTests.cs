using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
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
        private readonly TempFolder m_State = new TempFolder();
        private readonly Process m_Server;

        public TeamCityRunnerTests()
        {
            var settings = RaltaZaAppSettings.Instance;
            m_State.Write("users.json", $"[{{username:'{settings.TeamCityUser.Value}',password:'{settings.TeamCityPassword.Value}'}},{{username:'u',password:'p'}}]");
            m_State.Write("agents.json", "[{id:7,name:'agent1'}]");
            m_State.Write("projects.json", "[{id:'Trunk'}]");
            m_State.Write("buildTypes.json", "[{id:'Trunk_Red_A',projectId:'Trunk'},{id:'Trunk_Green_B',projectId:'Trunk'},{id:'Other',projectId:'Other'}]");
            var server = Path.Combine(Path.GetDirectoryName(typeof(TeamCityRunnerTests).Assembly.Location), "TeamCityServer.exe");
            var arguments = $"{new Uri(settings.TeamCityServerHost.Value).Port} \"{m_State.Path}\"";
            var onMono = Type.GetType("Mono.Runtime") != null;
            m_Server = Process.Start(new ProcessStartInfo(onMono ? "mono" : server, onMono ? $"\"{server}\" {arguments}" : arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            Assert.Contains("listening", m_Server.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            m_Server.Kill();
            m_Server.WaitForExit();
            m_State.Dispose();
        }

        [Fact]
        public void PinBuild_PinsTheBuildAndAddsTheTag()
        {
            m_State.Write("builds.json", "[{id:42,buildTypeId:'Trunk_Red_A',tags:['old']}]");

            RunManager.GetRunner(new PinBuildArgs { User = "u", Password = "p", BuildId = 42, Tag = "good" }, typeof(PinBuildRunner)).Execute();

            var build = Read("builds")[0];
            Assert.True((bool)build["pinned"]);
            Assert.Equal(new[] { "old", "good" }, build["tags"].ToObject<string[]>());
        }

        [Fact]
        public void TriggerBuild_WithoutAgentName_QueuesEachBuildTypeOfTheProject()
        {
            RunManager.GetRunner(new TriggerBuildArgs { ProjectId = "Trunk" }, typeof(TriggerBuildRunner)).Execute();

            var queue = Read("buildQueue");
            Assert.Equal(new[] { "Trunk_Red_A", "Trunk_Green_B" }, queue.Select(b => (string)b["buildTypeId"]));
            Assert.All(queue, b => Assert.Null(b["agent"]));
        }

        [Fact]
        public void TriggerBuild_UnknownAgent_FailsBeforeTriggering()
        {
            var runner = RunManager.GetRunner(new TriggerBuildArgs { BuildConfigId = "Other", AgentName = "agent9" }, typeof(TriggerBuildRunner));

            var exception = Assert.Throws<AgentNotFoundException>(() => runner.Execute());

            Assert.Contains("agent9", exception.Message);
            Assert.Empty(Read("buildQueue"));
        }

        [Fact]
        public void TeamCityQueueCleaner_RemovesTheQueuedBuildsOfMatchingConfigurations()
        {
            m_State.Write("buildQueue.json", "[{id:11,buildTypeId:'Trunk_Red_A'},{id:12,buildTypeId:'Trunk_Green_B'}]");
            var args = new TeamCityQueueCleanerArgs { PartOfBuildConfigurationId = "red", RemoveFromQueue = true };

            RunManager.GetRunner(args, typeof(TeamCityQueueCleaner)).Execute();

            Assert.Equal(new[] { 12L }, Read("buildQueue").Select(b => (long)b["id"]));
        }

        [Fact]
        public void TeamCityAjaxRequest_DisablesTheAgentUntilItsRestoreTime()
        {
            new TeamCityAjaxRequest(new TeamCityConnectionDetails()).DisableAgent(7, 1, "Agent restarting after maintenance");

            var agent = Read("agents")[0];
            Assert.False((bool)agent["enabled"]);
            Assert.Equal("Agent restarting after maintenance", (string)agent["enabledInfo"]["comment"]);
            Assert.Equal("1", (string)agent["enabledInfo"]["restoreStatusAfterMinutes"]);
        }

        private JArray Read(string collection)
        {
            var path = Path.Combine(m_State.Path, collection + ".json");
            return File.Exists(path) ? JArray.Parse(File.ReadAllText(path)) : new JArray();
        }
    }
}
