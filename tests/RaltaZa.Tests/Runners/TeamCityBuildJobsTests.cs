/*
 * Drives the TeamCity-facing runners and TeamCityArtifactsDownloader against
 * TeamCityServerStandIn, whose data comes from the JSON files the constructor writes. That data is
 * three projects, two build types under Trunk, three bt1 builds (1 pinned and successful, 2
 * successful, 3 failed), and one change per build with versions 10, 11 and 12. Tests replace files
 * when they need other data, set TFS_STANDIN_ROOT or PATH when a runner needs TFS or stub
 * programs, and check results through m_TeamCity.Read, captured console output, written files or
 * an SmtpSink. WriteCalcTestsHistory builds a shared three-changeset history of a test file, with
 * compiled test assemblies zipped as build artifacts.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Runtime.InteropServices;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.CSharp;
using RaltaZa.Helpers;
using RaltaZa.Helpers.RestApi;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Helpers.TeamCity.Domain;
using RaltaZa.Runners;
using RaltaZa.Runners.BuildAnalyzer;
using RaltaZa.Runners.BuildPerClassCopier;
using RaltaZa.Runners.BuildRetry;
using RaltaZa.Runners.GetGood;
using RaltaZa.Runners.PermissionTestParser;
using ValraLor.Infrastructure.Common.Testegator;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    /// <summary>
    /// GetGood, BuildRetry, BuildPerClassSplitter, BuildAnalyzer and TestsOwnerFinderRunner against the TeamCity stand-in (started on the port of the TeamCityServerHost setting) and the TFS stand-in.
    /// </summary>
    public class TeamCityBuildJobsTests : IDisposable
    {
        private readonly TeamCityServerStandIn m_TeamCity = new TeamCityServerStandIn();
        private readonly TempFolder m_Work = new TempFolder();
        /// <summary>
        /// PATH is saved here because one test prepends a stubs folder, and Dispose restores it.
        /// </summary>
        private readonly string m_Path = Environment.GetEnvironmentVariable("PATH");

        public TeamCityBuildJobsTests()
        {
            m_TeamCity.Write("projects.json", "[{id:'Trunk'},{id:'Trunk_Green'},{id:'Trunk_Red'}]");
            m_TeamCity.Write("buildTypes.json", "[{id:'bt1',projectId:'Trunk'},{id:'Trunk_Tpl',projectId:'Trunk'}]");
            // Build 1 is the only pinned build. Build 2 is the later success, and build 3 failed.
            m_TeamCity.Write("builds.json", "[{id:1,buildTypeId:'bt1',status:'SUCCESS',pinned:true},{id:2,buildTypeId:'bt1',status:'SUCCESS'},{id:3,buildTypeId:'bt1',status:'FAILURE'}]");
            m_TeamCity.Write("changes.json", "[{id:11,version:'10',buildId:1},{id:12,version:'11',buildId:2},{id:13,version:'12',buildId:3}]");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", null);
            Environment.SetEnvironmentVariable("PATH", m_Path);
            m_TeamCity.Dispose();
            m_Work.Dispose();
        }

        [Fact]
        public void GetGood_GetsTheChangesetOfTheLastPinnedOrTheLastSuccessfulBuild()
        {
            var tfs = Path.Combine(m_Work.Path, "tfs");
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", tfs);
            // Changesets 10 to 12 each touch $/P/a.txt, and vc-history keeps the content at each
            // one: v10, v11, v12. The current server copy is v12.
            m_Work.Write("tfs/changesets.xml", "<Changesets>" + string.Concat(new[] { 10, 11, 12 }.Select(c =>
                $"<Changeset id='{c}' owner='u' date='2026-12-0{c - 9}T10:00:00Z'><Change item='$/P/a.txt' type='{(c == 10 ? "Add" : "Edit")}' itemType='File'/></Changeset>")) + "</Changesets>");
            new[] { 10, 11, 12 }.ToList().ForEach(c => m_Work.Write($"tfs/vc-history/{c}/P/a.txt", "v" + c));
            m_Work.Write("tfs/vc/P/a.txt", "v12");
            // $/P maps to the ws folder, which is SolutionRoot, so a get writes a.txt there.
            m_Work.Write("tfs/workspaces.xml", $"<Workspaces><Workspace name='ws'><Mapping serverItem='$/P' localItem='{m_Work.Path}/ws'/></Workspace></Workspaces>");
            var args = new GetGoodArgs { SolutionRoot = Path.Combine(m_Work.Path, "ws"), User = "u", Password = "p", BuildConfigId = "bt1" };

            args.BuildKind = BuildKind.Good;
            // Good resolves to pinned build 1, whose change is version 10, so a.txt becomes v10
            // even though build 2 succeeded later.
            RunManager.GetRunner(args, typeof(GetGoodRunner)).Execute();
            Assert.Equal("v10", File.ReadAllText(Path.Combine(args.SolutionRoot, "a.txt")));

            args.BuildKind = BuildKind.Unstable;
            // Unstable resolves to build 2, the latest successful build, so a.txt becomes v11.
            // Failed build 3 (version 12) is used in neither case.
            RunManager.GetRunner(args, typeof(GetGoodRunner)).Execute();
            Assert.Equal("v11", File.ReadAllText(Path.Combine(args.SolutionRoot, "a.txt")));
        }

        [Fact]
        public void GetGood_ConfigurationWithoutSuchBuild_Fails()
        {
            // Trunk_Tpl exists as a build type but has no builds in builds.json, so the lookup
            // fails with this reason.
            var args = new GetGoodArgs { SolutionRoot = m_Work.Path, User = "u", Password = "p", BuildConfigId = "Trunk_Tpl", BuildKind = BuildKind.Good };

            var exception = Assert.Throws<RaltaZaFailedException>(() => RunManager.GetRunner(args, typeof(GetGoodRunner)).Execute());

            Assert.Equal("No Good build of Trunk_Tpl was found", exception.FailureReason);
        }

        [Fact]
        public void BuildRetry_QueuesTheFailingBuildsConfigurationOnTheChange()
        {
            // ChangeNumber "11" is matched against change versions, not ids.
            var args = new BuildRetryArgs { SolutionRoot = m_Work.Path, FailingBuildId = 3, User = "u", Password = "p", ChangeNumber = "11" };

            RunManager.GetRunner(args, typeof(BuildRetryRunner)).Execute();

            var queued = m_TeamCity.Read("buildQueue").Single();
            Assert.Equal("bt1", (string)queued["buildTypeId"]);
            // Worked example: version "11" belongs to change id 12, so the queued bt1 build names
            // change 12 in lastChanges.
            Assert.Equal(12L, (long)queued.SelectToken("lastChanges.change[0].id"));
        }

        [Fact]
        public void BuildPerClassSplitter_TriggersEachClassInTheGreenOrRedProject()
        {
            var binaries = Path.Combine(m_Work.Path, "Binaries", "Debug");
            Directory.CreateDirectory(binaries);
            var framework = typeof(Microsoft.VisualStudio.TestTools.UnitTesting.TestClassAttribute).Assembly.Location;
            // Compiles Demo.Tests.dll with two test classes: A has a plain test, and B's test
            // carries the Stabilization category.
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

            // Worked example: "Trunk" + "_Green" + "_None" + "TestsTemplate" + "A" gives the id
            // for class A. Class B goes to the Red project the same way. Queue order is A then B.
            Assert.Equal(new[] { "Trunk_Green_NoneTestsTemplateA", "Trunk_Red_NoneTestsTemplateB" }, m_TeamCity.Read("buildQueue").Select(b => (string)b["buildTypeId"]));
            // Skip(2) passes over the two build types the constructor wrote, so only created ones
            // are searched.
            var created = m_TeamCity.Read("buildTypes").Skip(2).Single(b => (string)b["id"] == "Trunk_Green_NoneTestsTemplateA");
            // The template id is CurrentBuildProjectId and BuildTemplateId joined by an
            // underscore.
            Assert.Equal("Trunk_Tpl", (string)created.SelectToken("template.id"));
            // The Green build's test filter excludes the Stabilization and Reservoir categories.
            Assert.Equal("!Stabilization&!Reservoir", (string)created.SelectToken("parameters.property[?(@.name=='raltaza.TestCategories')].value"));
        }

        [Fact]
        public void TeamCityArtifactsDownloader_ExtractsTheZipOfTheBuildNumber_OrTellsWhatIsMissing()
        {
            // Only build id 2 (number 11) has a Binaries.zip. Build id 3 (number 12) has none, and
            // no build has number 13. This gives the three outcomes asserted below.
            m_TeamCity.Write("artifacts/2/in/x.dll", "x");
            new FastZip().CreateZip(Path.Combine(m_TeamCity.Path, "artifacts", "2", "Binaries.zip"), Path.Combine(m_TeamCity.Path, "artifacts", "2", "in"), false, null);
            m_TeamCity.Write("builds.json", "[{id:2,buildTypeId:'bt1',number:'11'},{id:3,buildTypeId:'bt1',number:'12'}]");
            var details = new TeamCityConnectionDetails();
            var downloader = new TeamCityArtifactsDownloader(new RemoteTcFactory(details), new RestClientFactory(), details, new ZipExtractor(new FileSystem()));

            // The zip is extracted into the target folder, and the returned list holds the full
            // paths of the extracted files.
            Assert.Equal(new[] { Path.Combine(m_Work.Path, "x.dll") }, downloader.DownloadBuildArtifacts("bt1", "11", m_Work.Path, "Binaries.zip"));
            Assert.Throws<TeamCityBuildArtifactsFileNotFound>(() => downloader.DownloadBuildArtifacts("bt1", "12", m_Work.Path, "Binaries.zip"));
            Assert.Throws<TeamCityBuildNotFoundException>(() => downloader.DownloadBuildArtifacts("bt1", "13", m_Work.Path, "Binaries.zip"));
        }

        [Fact]
        public void BuildAnalyzer_NoNewFailedTests_SaysSo()
        {
            // The only failed occurrence has newFailure false, so there is nothing new to rerun.
            m_TeamCity.Write("testOccurrences.json", "[{id:'1',name:'Demo.Tests.dll: Demo.CalcTests.Adds',status:'FAILURE',newFailure:false,build:{id:3}}]");

            // The SQL server is kept running only for the duration of Execute.
            using (new SqlServerStandIn())
            {
                var output = ConsoleOutput.Of(() => RunManager.GetRunner(new BuildAnalyzerArgs { SolutionRoot = m_Work.Path, FailingBuildId = 3, IsStable = true, IsTeamCity = true }, typeof(BuildAnalyzerRunner)).Execute());

                // The status text is matched exactly, including the two spaces after buildStatus.
                Assert.Contains("##teamcity[buildStatus  text='No new failed tests']", output);
            }
            // With no new failures, nothing is queued again.
            Assert.Empty(m_TeamCity.Read("buildQueue"));
        }

        [Fact]
        public void BuildAnalyzer_RerunsTheNewFailedTestsOnEachChange_ReportsMailsAndRequeues()
        {
            var solutionRoot = WriteCalcTestsHistory();
            // The TaskKill stub goes first on PATH for this run, and Dispose restores PATH.
            Environment.SetEnvironmentVariable("PATH", StandIns.Folder("TaskKill") + Path.PathSeparator + m_Path);
            // bt1 now has a snapshot dependency on Compile, whose builds carry numbers 11 and 12.
            // These are the build ids under which WriteCalcTestsHistory zipped the matching
            // binaries.
            m_TeamCity.Write("buildTypes.json", "[{id:'bt1',projectId:'Trunk','snapshot-dependencies':{'snapshot-dependency':[{id:'Compile'}]}},{id:'Compile',projectId:'Trunk'}]");
            m_TeamCity.Write("builds.json", "[{id:3,buildTypeId:'bt1',status:'FAILURE'},{id:11,buildTypeId:'Compile',number:'11'},{id:12,buildTypeId:'Compile',number:'12'}]");
            // Failed build 3 contains two changes, versions 11 and 12. Only the second has a user
            // object and a comment.
            m_TeamCity.Write("changes.json", "[{id:21,version:'11',username:'alice',date:'2026-12-09T10:00:00Z',buildId:3}," +
                "{id:22,version:'12',username:'bob',user:{username:'bob'},comment:'new sums',date:'2026-12-09T11:00:00Z',buildId:3}]");
            // Both failures are new. Adds fails with an assertion and Flaky with a timeout.
            m_TeamCity.Write("testOccurrences.json", "[{id:'1',name:'Demo.Tests.dll: Demo.CalcTests.Adds',status:'FAILURE',newFailure:true,build:{id:3}," +
                "details:'Microsoft.VisualStudio.TestTools.UnitTesting.AssertFailedException: Assert.Fail failed. sum is wrong'}," +
                "{id:'2',name:'Demo.Tests.dll: Demo.CalcTests.Flaky',status:'FAILURE',newFailure:true,details:'System.TimeoutException: timed out',build:{id:3}}]");
            var report = Path.Combine(Path.GetTempPath(), "BuildAnalysisReport.csv");

            using (new SqlServerStandIn())
            using (var smtp = new SmtpSink())
            {
                var output = ConsoleOutput.Of(() => RunManager.GetRunner(new BuildAnalyzerArgs { SolutionRoot = solutionRoot, FailingBuildId = 3, IsStable = false, IsTeamCity = true }, typeof(BuildAnalyzerRunner)).Execute());

                Assert.Contains("##teamcity[publishArtifacts '" + report + "']", output);
                // The run classifies Flaky as one unstable test and Adds as one test failed with
                // multiple changes, and prints both counts in the status.
                Assert.Contains("##teamcity[buildStatus  text='1 Unstable test, 1 Test failed with multiple change']", output);
                Assert.Contains("Subject: [Infra Alert] Build Analysis for bt1", smtp.Mail());
            }
            var rows = File.ReadAllText(report);
            // Flaky is tied to changeset 11, and its comment "faster sums" comes from the TFS
            // changeset, because TeamCity change 21 has no comment. Adds is tied to changeset 12.
            Assert.Contains("\nFlaky,alice,11,faster sums,UnstableTest,", rows);
            Assert.Contains("\nAdds,bob,12,new sums,TestFailedWithMultipleChanges,", rows);
            // After the analysis, bt1 is queued once more.
            Assert.Equal("bt1", (string)m_TeamCity.Read("buildQueue").Single()["buildTypeId"]);
        }

        [Fact]
        public void TestsOwnerFinder_NamesTheLastChangerOfTheFailedTest()
        {
            var solutionRoot = WriteCalcTestsHistory();
            // src receives the current server version of CalcTests.cs, the one from changeset 12,
            // where Adds fails.
            m_Work.Write("src/CalcTests.cs", File.ReadAllText(Path.Combine(m_Work.Path, "tfs/vc/P/CalcTests.cs")));
            var trx = Path.Combine(Directory.CreateDirectory(Path.Combine(m_Work.Path, "trx")).FullName, "Demo.trx");
            // Runs MSTest.exe from the test binaries folder under mono on the changeset 12
            // assembly. Its output is drained before waiting, and the TRX result goes to
            // trx/Demo.trx.
            var msTest = Process.Start(new ProcessStartInfo("mono", $"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MSTest.exe")} /testcontainer:{m_Work.Path}/bin12/Demo.Tests.dll /resultsfile:{trx}") { UseShellExecute = false, RedirectStandardOutput = true });
            msTest.StandardOutput.ReadToEnd();
            msTest.WaitForExit();
            // The TRX folder is zipped as Binaries.zip of build 3, the build the runner looks at.
            new FastZip().CreateZip(Path.Combine(Directory.CreateDirectory(Path.Combine(m_TeamCity.Path, "artifacts", "3")).FullName, "Binaries.zip"), Path.GetDirectoryName(trx), false, null);

            RunManager.GetRunner(new TestsOwnerFinderArgs { SolutionRoot = solutionRoot, User = "u", ProjectId = "Trunk" }, typeof(TestsOwnerFinderRunner)).Execute();

            Assert.StartsWith("Adds,bob,12,new sums,UnstableTest,CalcTests,", File.ReadAllLines(Directory.GetFiles(solutionRoot, "Report-*.csv").Single())[1]);
        }

        // $/P/CalcTests.cs: added by carol (10), Flaky edited by alice (11), Adds made to fail by bob (12), mapped to <work>/src;
        // Demo.Tests.dll of changesets 11 and 12 in <work>/bin<changeset> and zipped as Binaries.zip of the Compile builds 11 and 12
        private string WriteCalcTestsHistory()
        {
            // TFS_STANDIN_ROOT stays set until Dispose clears it.
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", Path.Combine(m_Work.Path, "tfs"));
            var changes = new[] { Tuple.Create(10, "carol", "tests"), Tuple.Create(11, "alice", "faster sums"), Tuple.Create(12, "bob", "new sums") };
            m_Work.Write("tfs/changesets.xml", "<Changesets>" + string.Concat(changes.Select(c => $"<Changeset id='{c.Item1}' owner='{c.Item2}' comment='{c.Item3}' " +
                $"date='2026-12-{c.Item1 - 2:00}T10:00:00Z'><Change item='$/P/CalcTests.cs' type='{(c.Item1 == 10 ? "Add" : "Edit")}' itemType='File'/></Changeset>")) + "</Changesets>");
            m_Work.Write("tfs/workspaces.xml", $"<Workspaces><Workspace name='ws'><Mapping serverItem='$/P' localItem='{m_Work.Path}/src'/></Workspace></Workspaces>");
            var framework = typeof(Microsoft.VisualStudio.TestTools.UnitTesting.TestClassAttribute).Assembly.Location;
            foreach (var change in changes)
            {
                // Adds passes through changeset 11 and fails from 12 on. Flaky's body gains only a
                // comment from 11 on, so its source changes while its behaviour does not.
                var adds = change.Item1 < 12 ? "Assert.AreEqual(4, 2 + 2);" : "Assert.Fail(\"sum is wrong\");";
                var source = "using Microsoft.VisualStudio.TestTools.UnitTesting;\nnamespace Demo\n{\n    [TestClass] public class CalcTests\n    {\n" +
                    $"        [TestMethod] public void Adds() {{ {adds} }}\n" +
                    $"        [TestMethod] public void Flaky() {{ {(change.Item1 < 11 ? "" : "/* retried */")} }}\n    }}\n}}\n";
                // vc-history keeps every version, while vc is overwritten on each pass, so it ends
                // at changeset 12's source.
                m_Work.Write($"tfs/vc-history/{change.Item1}/P/CalcTests.cs", source);
                m_Work.Write("tfs/vc/P/CalcTests.cs", source);
                // Changeset 10 only adds the file. Binaries are built for 11 and 12 alone.
                if (change.Item1 == 10)
                    continue;
                var binaries = Path.Combine(m_Work.Path, "bin" + change.Item1);
                Directory.CreateDirectory(binaries);
                var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters(new[] { framework,
                    Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "Facades", "System.Runtime.dll") }, Path.Combine(binaries, "Demo.Tests.dll")), source);
                Assert.Empty(compiled.Errors);
                // The test framework and Testegator assemblies are copied beside Demo.Tests.dll,
                // so each bin folder and its zip contain what a run needs.
                new[] { framework, typeof(ValraLor.Infrastructure.Common.Testegator.TestegatorTestType).Assembly.Location }.ToList()
                    .ForEach(f => File.Copy(f, Path.Combine(binaries, Path.GetFileName(f))));
                // The artifact folder is named after the changeset number, which is also the id of
                // the Compile build that carries that number.
                new FastZip().CreateZip(Path.Combine(Directory.CreateDirectory(Path.Combine(m_TeamCity.Path, "artifacts", change.Item1.ToString())).FullName, "Binaries.zip"), binaries, false, null);
            }

            // Returns src, the folder that $/P is mapped to, for use as SolutionRoot.
            return Path.Combine(m_Work.Path, "src");
        }
    }
}
