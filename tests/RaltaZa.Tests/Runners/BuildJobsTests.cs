using System;
using System.IO;
using System.Linq;
using RaltaZa.Runners;
using RaltaZa.Runners.Ci;
using RaltaZa.Runners.Compile;
using ValraLor.Infrastructure.Common.CopyFiles;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class BuildJobsTests : IDisposable
    {
        private const string BuildInfo = "[assembly: System.Reflection.AssemblyFileVersion(\"1.0.0.0\")]";
        private const string PublishScripts = @"<Target Name=""AfterBuild""><MakeDir Directories=""$(OutputPath)_PublishedWebsites%5CQS.Portal%5CScripts%5Clib"" />
  <WriteLinesToFile File=""$(OutputPath)_PublishedWebsites%5CQS.Portal%5CScripts%5Clib/site.js"" Lines=""function add(first, second) { return first + second%3B }"" Overwrite=""true"" /></Target>";

        private readonly string m_Path = Environment.GetEnvironmentVariable("PATH");
        private readonly TempFolder m_TfsState = new TempFolder();

        public BuildJobsTests()
        {
            var stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", m_TfsState.Path);
            Environment.SetEnvironmentVariable("TASKKILL_STANDIN_LOG", Path.Combine(m_TfsState.Path, "taskkill.log"));
            Environment.SetEnvironmentVariable("PATH", Path.Combine(stubs, "TaskKill") + Path.PathSeparator + m_Path);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", null);
            Environment.SetEnvironmentVariable("TASKKILL_STANDIN_LOG", null);
            Environment.SetEnvironmentVariable("PATH", m_Path);
            m_TfsState.Dispose();
        }

        [Fact]
        public void Compile_RemovesStaleBinariesAndBuildsBothProjectsIntoTheBinaries()
        {
            using (var folder = new TempFolder())
            {
                var args = new CompileArgs { SolutionRoot = folder.Path, BuildFlavor = BuildFlavor.Release, SolutionToBuild = DemoSolution.Write(folder, "Demo.sln"), ShouldCleanupBinaries = true };
                folder.Write(Path.Combine(args.BinariesRoot, "Stale.dll"), "stale");

                RunManager.GetRunner(args, typeof(CompileRunner)).Execute();

                Assert.Equal(new[] { "App.exe", "Lib.dll" }, Directory.GetFiles(args.BinariesRoot).Select(Path.GetFileName).OrderBy(f => f));
            }
        }

        [Fact]
        public void Compile_WithASyntaxError_Fails()
        {
            using (var folder = new TempFolder())
            {
                var args = new CompileArgs { SolutionRoot = folder.Path, BuildFlavor = BuildFlavor.Debug, SolutionToBuild = DemoSolution.Write(folder, "Demo.sln", "namespace Lib { class Broken { int x = } }") };

                var exception = Assert.Throws<RaltaZaFailedException>(() => RunManager.GetRunner(args, typeof(CompileRunner)).Execute());

                Assert.Equal("Compilation of Demo.sln failed", exception.Message);
            }
        }
    
        [Fact]
        public void Ci_PullsVersionsCleansBuildsTheFiveSolutionsAndMinifiesThePortalScripts()
        {
            using (var remote = new PitcherRemote())
            using (var folder = new TempFolder())
            {
                MapWorkspace(folder, "$/Suite/Main", "BuildInfo.cs", BuildInfo);
                DemoSolution.Write(folder, "Build/BuildElementals.sln");
                DemoSolution.Write(folder, "Build/BuildMinions.sln");
                DemoSolution.Write(folder, "Build/Build.sln", libTargets: PublishScripts);
                DemoSolution.Write(folder, "Testing/Testing.sln", libName: "QS.Testing.Scenarios");
                DemoSolution.Write(folder, "Testing/Shells/ShellsTesting.sln", libName: "Shells");
                folder.Write("Build/Scripts/Copy/3rdParty.xml", @"<CopyFiles><Copy Source=""Third.dll"" Target=""."" /></CopyFiles>");
                folder.Write("Build/Scripts/Copy/Third.dll", "third");
                folder.Write(@"Portal\WebSite\QS.Portal.csproj", @"<Content Include=""Content\all.css"" />");
                foreach (var script in new[] { "a.ts", "a.js", "b.js" })
                    folder.Write(@"Portal\WebSite\Scripts\ng/app/" + script, "");
                var args = new CiArgs { SolutionRoot = folder.Path, BuildFlavor = BuildFlavor.Release, Version = "1.2.3.0", Changeset = 100 };
                folder.Write(Path.Combine(args.BinariesRoot, "Stale.dll"), "stale");

                RunManager.GetRunner(args, typeof(CiRunner)).Execute();

                Assert.Equal(new[] { "App.exe", "Lib.dll", "QS.Testing.Scenarios.dll", "Shells.dll", "Third.dll" }, Directory.GetFiles(args.BinariesRoot).Select(Path.GetFileName).OrderBy(f => f));
                Assert.Equal("function add(n,t){return n+t}", File.ReadAllText(Path.Combine(args.BinariesRoot, @"_PublishedWebsites\QS.Portal\Scripts\lib", "site.js")));
                Assert.Equal(new[] { "a.js", "a.ts" }, Directory.GetFiles(Path.Combine(folder.Path, @"Portal\WebSite\Scripts\ng", "app")).Select(Path.GetFileName).OrderBy(f => f));
                Assert.True(File.Exists(Path.Combine(remote.PitcherFolder, "dev", "readme.txt")));
                Assert.Equal(BuildInfo, File.ReadAllText(Path.Combine(folder.Path, "BuildInfo.cs")));
            }
        }

        private void MapWorkspace(TempFolder folder, string serverPath, string file, string text)
        {
            m_TfsState.Write("workspaces.xml", "<Workspaces><Workspace name=\"ws\"><Mapping serverItem=\"" + serverPath + "\" localItem=\"" + folder.Path + "\" /></Workspace></Workspaces>");
            m_TfsState.Write("vc" + serverPath.Substring(1) + "/" + file, text);
            folder.Write(file, text);
        }
    }
}
