using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Runtime.InteropServices;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.CSharp;
using Newtonsoft.Json.Linq;
using RaltaZa.Helpers;
using RaltaZa.Helpers.RestApi;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Helpers.TeamCity.Domain;
using RaltaZa.Runners;
using RaltaZa.Runners.BuildPerClassCopier;
using RaltaZa.Runners.BuildRetry;
using RaltaZa.Runners.GetGood;
using RaltaZa.Runners.PermissionTestParser;
using ValraLor.Infrastructure.Common.Testegator;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    /// <summary>
    /// GetGood, BuildRetry and BuildPerClassSplitter against the TeamCity stand-in (started on the port of the TeamCityServerHost setting) and the TFS stand-in.
    /// </summary>
    public class TeamCityBuildJobsTests : IDisposable
    {
        private readonly TempFolder m_State = new TempFolder();
        private readonly TempFolder m_Work = new TempFolder();
        private readonly Process m_Server;

        public TeamCityBuildJobsTests()
        {
            var settings = RaltaZaAppSettings.Instance;
            m_State.Write("users.json", $"[{{username:'{settings.TeamCityUser.Value}',password:'{settings.TeamCityPassword.Value}'}},{{username:'u',password:'p'}}]");
            m_State.Write("projects.json", "[{id:'Trunk'},{id:'Trunk_Green'},{id:'Trunk_Red'}]");
            m_State.Write("buildTypes.json", "[{id:'bt1',projectId:'Trunk'},{id:'Trunk_Tpl',projectId:'Trunk'}]");
            m_State.Write("builds.json", "[{id:1,buildTypeId:'bt1',status:'SUCCESS',pinned:true},{id:2,buildTypeId:'bt1',status:'SUCCESS'},{id:3,buildTypeId:'bt1',status:'FAILURE'}]");
            m_State.Write("changes.json", "[{id:11,version:'10',buildId:1},{id:12,version:'11',buildId:2},{id:13,version:'12',buildId:3}]");
            var server = Path.Combine(Path.GetDirectoryName(typeof(TeamCityBuildJobsTests).Assembly.Location), "TeamCityServer.exe");
            m_Server = Process.Start(new ProcessStartInfo("mono", $"\"{server}\" {new Uri(settings.TeamCityServerHost.Value).Port} \"{m_State.Path}\"")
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
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", null);
            m_State.Dispose();
            m_Work.Dispose();
        }

        [Fact]
        public void GetGood_GetsTheChangesetOfTheLastPinnedOrTheLastSuccessfulBuild()
        {
            var tfs = Path.Combine(m_Work.Path, "tfs");
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", tfs);
            m_Work.Write("tfs/changesets.xml", "<Changesets>" + string.Concat(new[] { 10, 11, 12 }.Select(c =>
                $"<Changeset id='{c}' owner='u' date='2026-12-0{c - 9}T10:00:00Z'><Change item='$/P/a.txt' type='{(c == 10 ? "Add" : "Edit")}' itemType='File'/></Changeset>")) + "</Changesets>");
            new[] { 10, 11, 12 }.ToList().ForEach(c => m_Work.Write($"tfs/vc-history/{c}/P/a.txt", "v" + c));
            m_Work.Write("tfs/vc/P/a.txt", "v12");
            m_Work.Write("tfs/workspaces.xml", $"<Workspaces><Workspace name='ws'><Mapping serverItem='$/P' localItem='{m_Work.Path}/ws'/></Workspace></Workspaces>");
            var args = new GetGoodArgs { SolutionRoot = Path.Combine(m_Work.Path, "ws"), User = "u", Password = "p", BuildConfigId = "bt1" };

            args.BuildKind = BuildKind.Good;
            RunManager.GetRunner(args, typeof(GetGoodRunner)).Execute();
            Assert.Equal("v10", File.ReadAllText(Path.Combine(args.SolutionRoot, "a.txt")));

            args.BuildKind = BuildKind.Unstable;
            RunManager.GetRunner(args, typeof(GetGoodRunner)).Execute();
            Assert.Equal("v11", File.ReadAllText(Path.Combine(args.SolutionRoot, "a.txt")));
        }

        [Fact]
        public void GetGood_ConfigurationWithoutSuchBuild_Fails()
        {
            var args = new GetGoodArgs { SolutionRoot = m_Work.Path, User = "u", Password = "p", BuildConfigId = "Trunk_Tpl", BuildKind = BuildKind.Good };

            var exception = Assert.Throws<RaltaZaFailedException>(() => RunManager.GetRunner(args, typeof(GetGoodRunner)).Execute());

            Assert.Equal("No Good build of Trunk_Tpl was found", exception.FailureReason);
        }

        [Fact]
        public void BuildRetry_QueuesTheFailingBuildsConfigurationOnTheChange()
        {
            var args = new BuildRetryArgs { SolutionRoot = m_Work.Path, FailingBuildId = 3, User = "u", Password = "p", ChangeNumber = "11" };

            RunManager.GetRunner(args, typeof(BuildRetryRunner)).Execute();

            var queued = Read("buildQueue").Single();
            Assert.Equal("bt1", (string)queued["buildTypeId"]);
            Assert.Equal(12L, (long)queued.SelectToken("lastChanges.change[0].id"));
        }

        [Fact]
        public void BuildPerClassSplitter_TriggersEachClassInTheGreenOrRedProject()
        {
            var binaries = Path.Combine(m_Work.Path, "Binaries", "Debug");
            Directory.CreateDirectory(binaries);
            var framework = typeof(Microsoft.VisualStudio.TestTools.UnitTesting.TestClassAttribute).Assembly.Location;
            var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters(new[] { framework, Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "Facades", "System.Runtime.dll") },
                    Path.Combine(binaries, "Demo.Tests.dll")),
                "using Microsoft.VisualStudio.TestTools.UnitTesting; namespace Demo { [TestClass] public class A { [TestMethod] public void T() { } } " +
                "[TestClass] public class B { [TestMethod, TestCategory(\"Stabilization\")] public void T() { } } }");
            Assert.Empty(compiled.Errors);
            var args = new BuildPerClassSplitArgs
            {
                SolutionRoot = m_Work.Path, AssemblyName = "Demo.Tests.dll", TestegatorTestType = TestegatorTestType.None, GreenProjectId = "Green",
                RedProjectId = "Red", BuildTemplateId = "Tpl", CurrentBuildProjectId = "Trunk"
            };

            RunManager.GetRunner(args, typeof(BuildPerClassSplitRunner)).Execute();

            Assert.Equal(new[] { "Trunk_Green_NoneTestsTemplateA", "Trunk_Red_NoneTestsTemplateB" }, Read("buildQueue").Select(b => (string)b["buildTypeId"]));
            var created = Read("buildTypes").Skip(2).Single(b => (string)b["id"] == "Trunk_Green_NoneTestsTemplateA");
            Assert.Equal("Trunk_Tpl", (string)created.SelectToken("template.id"));
            Assert.Equal("!Stabilization&!Reservoir", (string)created.SelectToken("parameters.property[?(@.name=='raltaza.TestCategories')].value"));
        }

        [Fact]
        public void TeamCityArtifactsDownloader_ExtractsTheZipOfTheBuildNumber_OrTellsWhatIsMissing()
        {
            m_State.Write("artifacts/2/in/x.dll", "x");
            new FastZip().CreateZip(Path.Combine(m_State.Path, "artifacts", "2", "Binaries.zip"), Path.Combine(m_State.Path, "artifacts", "2", "in"), false, null);
            m_State.Write("builds.json", "[{id:2,buildTypeId:'bt1',number:'11'},{id:3,buildTypeId:'bt1',number:'12'}]");
            var details = new TeamCityConnectionDetails();
            var downloader = new TeamCityArtifactsDownloader(new RemoteTcFactory(details), new RestClientFactory(), details, new ZipExtractor(new FileSystem()));

            Assert.Equal(new[] { Path.Combine(m_Work.Path, "x.dll") }, downloader.DownloadBuildArtifacts("bt1", "11", m_Work.Path, "Binaries.zip"));
            Assert.Throws<TeamCityBuildArtifactsFileNotFound>(() => downloader.DownloadBuildArtifacts("bt1", "12", m_Work.Path, "Binaries.zip"));
            Assert.Throws<TeamCityBuildNotFoundException>(() => downloader.DownloadBuildArtifacts("bt1", "13", m_Work.Path, "Binaries.zip"));
        }

        private JArray Read(string collection)
        {
            var path = Path.Combine(m_State.Path, collection + ".json");
            return File.Exists(path) ? JArray.Parse(File.ReadAllText(path)) : new JArray();
        }
    }
}
