/*
 * Runs the build runners Compile, BuildPendingChanges, ParallelBuild, Ci, LicenseGenerator and
 * Suite, plus VersionHelper, on demo solutions in temp folders. Version control state lives in
 * m_TfsState: MapWorkspace writes workspaces.xml mapping a server path to the temp folder and
 * stores a server copy under vc, and PendChange adds pending changes to that same file, so
 * MapWorkspace must come first. The constructor points TFS_STANDIN_ROOT and the tool log variables
 * into m_TfsState and puts the three tool stubs folders first on PATH, and Dispose clears them and
 * restores PATH. Mail is checked through SmtpSink and shipped files under NetUseStandInRoot.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using RaltaZa.Blocks.Setups;
using RaltaZa.Helpers;
using RaltaZa.Logging;
using RaltaZa.Runners;
using RaltaZa.Runners.BuildPendingChanges;
using RaltaZa.Runners.Ci;
using RaltaZa.Runners.Compile;
using RaltaZa.Runners.LicenseGenerator;
using RaltaZa.Runners.ParallelBuild;
using RaltaZa.Runners.Suite;
using ValraLor.Infrastructure.Common.ConfigWizard;
using ValraLor.Infrastructure.Common.CopyFiles;
using ValraLor.Infrastructure.Common.ProductInformation;
using ValraLor.Infrastructure.Common.ProductInformation.Repository;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class BuildJobsTests : IDisposable
    {
        /// <summary>
        /// The version file the Ci and LicenseGenerator tests map into the workspace; Ci must leave
        /// it as it is.
        /// </summary>
        private const string BuildInfo = "[assembly: System.Reflection.AssemblyFileVersion(\"1.0.0.0\")]";
        /// <summary>
        /// AfterBuild target that writes an unminified site.js under _PublishedWebsites for Ci to
        /// minify; %3B is the MSBuild escape for the semicolon, which would otherwise split Lines
        /// into two items.
        /// </summary>
        private const string PublishScripts = @"<Target Name=""AfterBuild""><MakeDir Directories=""$(OutputPath)_PublishedWebsites/QS.Portal/Scripts/lib"" />
  <WriteLinesToFile File=""$(OutputPath)_PublishedWebsites/QS.Portal/Scripts/lib/site.js"" Lines=""function add(first, second) { return first + second%3B }"" Overwrite=""true"" /></Target>";

        private readonly string m_Path = Environment.GetEnvironmentVariable("PATH");
        private readonly TempFolder m_TfsState = new TempFolder();

        public BuildJobsTests()
        {
            var stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", m_TfsState.Path);
            Environment.SetEnvironmentVariable("TASKKILL_STANDIN_LOG", Path.Combine(m_TfsState.Path, "taskkill.log"));
            Environment.SetEnvironmentVariable("DOTFUSCATOR_STANDIN_LOG", Path.Combine(m_TfsState.Path, "dotfuscator.log"));
            Environment.SetEnvironmentVariable("SIGNTOOL_STANDIN_LOG", Path.Combine(m_TfsState.Path, "signtool.log"));
            Environment.SetEnvironmentVariable("WixTargetsPath", Path.Combine(stubs, "Wix", "wix.targets"));
            // Each stubs folder goes ahead of the existing PATH, in the order TaskKill,
            // Dotfuscator, SignTool.
            Environment.SetEnvironmentVariable("PATH", string.Join(Path.PathSeparator.ToString(), new[] { "TaskKill", "Dotfuscator", "SignTool" }.Select(s => Path.Combine(stubs, s))) + Path.PathSeparator + m_Path);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", null);
            Environment.SetEnvironmentVariable("TASKKILL_STANDIN_LOG", null);
            Environment.SetEnvironmentVariable("DOTFUSCATOR_STANDIN_LOG", null);
            Environment.SetEnvironmentVariable("SIGNTOOL_STANDIN_LOG", null);
            Environment.SetEnvironmentVariable("WixTargetsPath", null);
            Environment.SetEnvironmentVariable("PATH", m_Path);
            m_TfsState.Dispose();
        }

        [Fact]
        public void Compile_RemovesStaleBinariesAndBuildsBothProjectsIntoTheBinaries()
        {
            using (var folder = new TempFolder())
            {
                // ShouldCleanupBinaries is set so that Stale.dll, written into BinariesRoot next,
                // must be gone after the run.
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
                // The code argument becomes the library's source; the field without an initializer
                // makes the build fail.
                var args = new CompileArgs { SolutionRoot = folder.Path, BuildFlavor = BuildFlavor.Debug, SolutionToBuild = DemoSolution.Write(folder, "Demo.sln", "namespace Lib { class Broken { int x = } }") };

                var exception = Assert.Throws<RaltaZaFailedException>(() => RunManager.GetRunner(args, typeof(CompileRunner)).Execute());

                Assert.Equal("Compilation of Demo.sln failed", exception.Message);
            }
        }
    
        [Fact]
        public void BuildPendingChanges_BuildsTheProjectOfThePendingEditAfterTheProjectItReferences()
        {
            using (var folder = new TempFolder())
            {
                var catalog = DemoSolution.Write(folder, "Catalog.sln");
                // App.cs is stored unchanged as the server copy, so the edit pended next is the
                // only change.
                MapWorkspace(folder, "$/Proj/Main", "App/App.cs", File.ReadAllText(Path.Combine(folder.Path, "App", "App.cs")));
                PendChange(folder, "App/App.cs", "Edit");
                var args = new BuildPendingChangesArgs { SolutionRoot = folder.Path, Catalog = catalog, BuildFlavor = BuildFlavor.Debug };

                RunManager.GetRunner(args, typeof(BuildPendingChangesRunner)).Execute();

                // Ordering by last write time shows Lib.dll was produced before App.exe, which
                // references it.
                Assert.Equal(new[] { "Lib.dll", "App.exe" }, Directory.GetFiles(args.BinariesRoot).OrderBy(File.GetLastWriteTimeUtc).Select(Path.GetFileName));
            }
        }

        [Fact]
        public void BuildPendingChanges_FindsTheProjectThatCompilesTheEditByWildcard_PastTheDeleteOfAGoneFolder()
        {
            using (var folder = new TempFolder())
            {
                var catalog = DemoSolution.Write(folder, "Catalog.sln");
                var app = Path.Combine(folder.Path, "App", "App.csproj");
                // With Include="*.cs" no project names App.cs literally, so the runner has to
                // match the edit by wildcard.
                File.WriteAllText(app, File.ReadAllText(app).Replace("Include=\"App.cs\"", "Include=\"*.cs\""));
                MapWorkspace(folder, "$/Proj/Main", "Lib/Old/Gone.cs", "class Gone { }");
                // The folder is deleted before a Delete is pended for Gone.cs, so one pending
                // change points into a folder that no longer exists.
                Directory.Delete(Path.Combine(folder.Path, "Lib", "Old"), true);
                PendChange(folder, "Lib/Old/Gone.cs", "Delete");
                PendChange(folder, "App/App.cs", "Edit");
                var args = new BuildPendingChangesArgs { SolutionRoot = folder.Path, Catalog = catalog, BuildFlavor = BuildFlavor.Debug };

                RunManager.GetRunner(args, typeof(BuildPendingChangesRunner)).Execute();

                Assert.Equal(new[] { "App.exe", "Lib.dll" }, Directory.GetFiles(args.BinariesRoot).Select(Path.GetFileName).OrderBy(f => f));
            }
        }

        [Fact]
        public void ParallelBuild_BuildsTheSolutionAndCountsItsProjects()
        {
            using (var folder = new TempFolder())
            {
                var solution = DemoSolution.Write(folder, "Demo.sln");
                var args = new ParallelBuildArgs { SolutionRoot = folder.Path, Solution = solution, Catalog = solution, BuildFlavor = BuildFlavor.Release };

                var output = ConsoleOutput.Of(() => RunManager.GetRunner(args, typeof(ParallelBuildRunner)).Execute());

                Assert.Contains("Demo.sln finished (", output);
                // 2 succeeded counts the demo's two projects.
                Assert.Contains(", 2 succeeded, 0 failed).", output);
                Assert.Equal(new[] { "App.exe", "Lib.dll" }, Directory.GetFiles(args.BinariesRoot).Select(Path.GetFileName).OrderBy(f => f));
            }
        }

        [Fact]
        public void ParallelBuild_WithASyntaxError_ShowsTheCompilerErrorAndFails()
        {
            using (var folder = new TempFolder())
            {
                var solution = DemoSolution.Write(folder, "Demo.sln", "namespace Lib { class Broken { int x = } }");
                var args = new ParallelBuildArgs { SolutionRoot = folder.Path, Solution = solution, Catalog = solution, BuildFlavor = BuildFlavor.Debug, Verbosity = BuildVerbosity.Min };
                RaltaZaFailedException exception = null;

                var output = ConsoleOutput.Of(() => exception = Assert.Throws<RaltaZaFailedException>(() => RunManager.GetRunner(args, typeof(ParallelBuildRunner)).Execute()));

                Assert.Equal("Compilation Error", exception.Message);
                Assert.Contains("Lib.cs(1,", output);
                // Both projects count as failed, App included, though only Lib.cs has the error.
                Assert.Contains(", 0 succeeded, 2 failed).", output);
            }
        }

        [Fact]
        public void ParallelBuild_AtMinimalVerbosity_ShowsTheCompilerWarning()
        {
            using (var folder = new TempFolder())
            {
                // The unused local raises warning CS0219, which must still be shown at
                // BuildVerbosity.Min.
                var solution = DemoSolution.Write(folder, "Demo.sln", "namespace Lib { public static class Greeter { public static string Hello() { int unused = 1; return \"hello\"; } } }");
                var args = new ParallelBuildArgs { SolutionRoot = folder.Path, Solution = solution, Catalog = solution, BuildFlavor = BuildFlavor.Debug, Verbosity = BuildVerbosity.Min };

                var output = ConsoleOutput.Of(() => RunManager.GetRunner(args, typeof(ParallelBuildRunner)).Execute());

                Assert.Contains("CS0219", output);
                Assert.Contains(", 2 succeeded, 0 failed).", output);
            }
        }

        [Fact]
        public void VersionHelper_ReadsTheAssemblyVersionPastTheTemplatesCommentedExample_AndAdvancesAThreePartVersion()
        {
            using (var folder = new TempFolder())
            {
                // The first two lines are commented-out examples with 1.0.*; the reader must
                // return the attribute from the third, uncommented line.
                var buildInfo = folder.Write("BuildInfo.cs", "// by using the '*' as shown below:\n// [assembly: AssemblyVersion(\"1.0.*\")]\n[assembly: AssemblyVersion(\"1.0.0.0\")]\n");
                var helper = new VersionHelper(new RaltaZaLogger(false, BuildVerbosity.Normal), new System.IO.Abstractions.FileSystem());

                Assert.Equal("AssemblyVersion(\"1.0.0.0\")", helper.ReadAttributeFromAssemblyInfoFile(buildInfo));
                // With increments 0, 0, 0 and 2, the missing fourth part of 1.2.3 counts as 0,
                // giving 1.2.3.2.
                Assert.Equal(new System.Version(1, 2, 3, 2), helper.AdvanceVersion(new System.Version(1, 2, 3), 0, 0, 0, 2));
            }
        }

        [Fact]
        public void Ci_PullsVersionsCleansBuildsTheFiveSolutionsAndMinifiesThePortalScripts()
        {
            using (var remote = new PitcherRemote())
            using (var folder = new TempFolder())
            {
                var args = WriteCiSolutions(folder);
                folder.Write(Path.Combine(args.BinariesRoot, "Stale.dll"), "stale");

                RunManager.GetRunner(args, typeof(CiRunner)).Execute();

                // App.exe and Lib.dll come from the build solutions, QS.Testing.Scenarios.dll and
                // Shells.dll from the testing ones, Third.dll from 3rdParty.xml, and Stale.dll
                // must be gone.
                Assert.Equal(new[] { "App.exe", "Lib.dll", "QS.Testing.Scenarios.dll", "Shells.dll", "Third.dll" }, Directory.GetFiles(args.BinariesRoot).Select(Path.GetFileName).OrderBy(f => f));
                // The site.js written by the AfterBuild target comes out minified, with its
                // parameters renamed to n and t.
                Assert.Equal("function add(n,t){return n+t}", File.ReadAllText(Path.Combine(args.BinariesRoot, "_PublishedWebsites/QS.Portal/Scripts/lib/site.js")));
                // b.js is gone, while a.js, which has a.ts beside it, stays.
                Assert.Equal(new[] { "a.js", "a.ts" }, Directory.GetFiles(Path.Combine(folder.Path, "Portal/WebSite/Scripts/ng/app")).Select(Path.GetFileName).OrderBy(f => f));
                // readme.txt under PitcherFolder/dev shows the seeded repository was fetched.
                Assert.True(File.Exists(Path.Combine(remote.PitcherFolder, "dev", "readme.txt")));
                Assert.Equal(BuildInfo, File.ReadAllText(Path.Combine(folder.Path, "BuildInfo.cs")));
            }
        }

        [Fact]
        public void Ci_FailsOnATestNamedLongerThan136_AndListsItInTheReport()
        {
            // 137 characters is one past the 136 the message names.
            var testName = new string('N', 137);
            using (new PitcherRemote())
            using (var sink = new SmtpSink())
            using (var folder = new TempFolder())
            {
                // The scenarios library gets a test class with one test method named testName,
                // plus references to the test framework and ValraLor.Infrastructure.Common taken
                // from the test binaries' folder.
                var args = WriteCiSolutions(folder, "using Microsoft.VisualStudio.TestTools.UnitTesting; using ValraLor.Infrastructure.Common.Testegator; namespace Lib { public static class Greeter { public static string Hello() { return \"hi\"; } } " +
                                                    "[TestClass, TestegatorType(TestegatorTestType.All)] public class LongTests { [TestMethod] public void " + testName + "() { } } }",
                    "<ItemGroup>" + string.Concat(new[] { "Microsoft.VisualStudio.TestPlatform.TestFramework", "ValraLor.Infrastructure.Common" }.Select(name =>
                        "<Reference Include='" + name + "'><HintPath>" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".dll") + "</HintPath></Reference>")) + "</ItemGroup>");

                var startInfo = new ProcessStartInfo("mono", $"\"{typeof(Program).Assembly.Location}\" /RunnerType=Ci /SolutionRoot={folder.Path} /BuildFlavor=Release /Version=1.2.3.0 /Hotfix=0 /Changeset=100")
                                { UseShellExecute = false, RedirectStandardOutput = true }; // a process of its own: the scenarios assembly that it loads stays out of the other tests
                using (var process = Process.Start(startInfo))
                {
                    Assert.Contains("1 test having name longer than 136", process.StandardOutput.ReadToEnd());
                    process.WaitForExit();
                    Assert.Equal(255, process.ExitCode);
                }
                // The report is the only .csv in BinariesRoot; Single throws if there are none or
                // several.
                Assert.Contains(testName, File.ReadAllText(Directory.GetFiles(args.BinariesRoot, "*.csv").Single()));
                Assert.Contains("1 test having name longer than 136", sink.Mail());
            }
        }

        private CiArgs WriteCiSolutions(TempFolder folder, string scenariosCode = null, string scenariosTargets = "")
        {
            MapWorkspace(folder, "$/Suite/Main", "BuildInfo.cs", BuildInfo);
            DemoSolution.Write(folder, "Build/BuildElementals.sln");
            DemoSolution.Write(folder, "Build/BuildMinions.sln");
            DemoSolution.Write(folder, "Build/Build.sln", libTargets: PublishScripts);
            DemoSolution.Write(folder, "Testing/Testing.sln", scenariosCode, "QS.Testing.Scenarios", scenariosTargets);
            DemoSolution.Write(folder, "Testing/Shells/ShellsTesting.sln", libName: "Shells");
            folder.Write("Build/Scripts/Copy/3rdParty.xml", @"<CopyFiles><Copy Source=""Third.dll"" Target=""."" /></CopyFiles>");
            folder.Write("Build/Scripts/Copy/Third.dll", "third");
            folder.Write("Portal/WebSite/QS.Portal.csproj", @"<Content Include=""Content\all.css"" />");
            foreach (var script in new[] { "a.ts", "a.js", "b.js" })
                folder.Write("Portal/WebSite/Scripts/ng/app/" + script, "");
            return new CiArgs { SolutionRoot = folder.Path, BuildFlavor = BuildFlavor.Release, Version = "1.2.3.0", Changeset = 100 };
        }

        [Fact]
        public void LicenseGenerator_BuildsStampsLaysOutTheDiskMailsAndAddsTheNextVersion()
        {
            var disk = Path.Combine(RaltaZaAppSettings.Instance.NetUseStandInRoot.Value, "artifacts.example", "Builds", "LicenseGenerator", "1.2.3.0 [Main 42]");
            using (var folder = new TempFolder())
            {
                MapWorkspace(folder, "$/Tools/Main", "BuildInfo.cs", BuildInfo);
                // The ValralorVersions list starts empty; the run must add the next version to it.
                m_TfsState.Write("globallists.xml", "<gl:GLOBALLISTS xmlns:gl=\"http://schemas.microsoft.com/VisualStudio/2005/workitemtracking/globallists\"><GLOBALLIST name=\"ValralorVersions\" /></gl:GLOBALLISTS>");
                DemoSolution.Write(folder, "Tools/Licensing/License Generator/License Generator.sln", libName: "LicenseGenerator");
                folder.Write("Setup/Output/License Generator/Suite.xml", @"<CopyFiles><Copy Source=""LicenseGenerator.dll"" Target=""Tool"" /><Copy Source=""Setup\Msi\*.msi"" Target=""Setup"" /></CopyFiles>");
                var args = new LicenseGeneratorArgs { SolutionRoot = folder.Path, Version = "1.2.3.0", SourceControlRoot = "$/Tools/Main", BuildFlavor = BuildFlavor.Release, Changeset = 42 };
                // The msi written into MsiRoot before the run must reach the Setup folder on the
                // disk through the *.msi entry of Suite.xml.
                folder.Write(Path.Combine(args.MsiRoot, "LicenseGenerator.msi"), "msi from an earlier setup build");
                // The sink is disposed in finally, together with deleting the shipped tree, which
                // lies outside the temp folder.
                var sink = new SmtpSink();
                try
                {
                    RunManager.GetRunner(args, typeof(LicenseGeneratorRunner)).Execute();
                    var mail = sink.Mail();

                    Assert.Contains("<Changeset>42</Changeset>", File.ReadAllText(Path.Combine(folder.Path, "Setup/Output/License Generator/Data/TimeStamp.txt")));
                    Assert.True(File.Exists(Path.Combine(disk, "Tool", "LicenseGenerator.dll")));
                    Assert.True(File.Exists(Path.Combine(disk, "Setup", "LicenseGenerator.msi")));
                    Assert.Contains("Subject: License Generator 1.2.3.0 build succeeded. (Main 42)", mail);
                    Assert.Contains("LicenseGenerator 1.2.3.0002", File.ReadAllText(Path.Combine(m_TfsState.Path, "globallists.xml")));
                }
                finally
                {
                    sink.Dispose();
                    Directory.Delete(Path.Combine(RaltaZaAppSettings.Instance.NetUseStandInRoot.Value, "artifacts.example"), true);
                }
            }
        }

        [Fact]
        public void Suite_BuildsSignsAndShipsTheSetupsMailsAndAddsTheNextVersion()
        {
            var disk = Path.Combine(RaltaZaAppSettings.Instance.NetUseStandInRoot.Value, "builds.example");
            using (var remote = new PitcherRemote())
            using (var folder = new TempFolder())
            {
                var args = WriteSuiteSource(remote, folder, "a", false);
                // One SetupProductInfo per CloudShell product, each from its branded product and
                // args, whose CopyFilesXmlPath each gets a copy list next.
                var products = new CloudShellBrandInformation().Products.Select(p => new SetupProductInfo(new BrandedProductRepository().GetBrandedProduct(p, BrandName.CloudShell), args)).ToArray();
                foreach (var product in products)
                    folder.Write(product.CopyFilesXmlPath, @"<CopyFiles><Copy Source=""QualiSystems.Infrastructure.Common.dll"" Target=""."" /></CopyFiles>");
                folder.Write("Setup/Common/Wix/Base/BaseSetup.wixproj", @"<Project ToolsVersion=""4.0"" DefaultTargets=""Build"" xmlns=""http://schemas.microsoft.com/developer/msbuild/2003"">
  <ItemGroup><Compile Include=""Product.wxs"" /></ItemGroup><Import Project=""$(WixTargetsPath)"" /></Project>");
                folder.Write("Setup/Output/Suite/Suite.xml", @"<CopyFiles><Copy Source=""ConfigKeys.csv"" Target=""Docs"" /></CopyFiles>");
                m_TfsState.Write("globallists.xml", "<gl:GLOBALLISTS xmlns:gl=\"http://schemas.microsoft.com/VisualStudio/2005/workitemtracking/globallists\"><GLOBALLIST name=\"ValralorVersions\" /></gl:GLOBALLISTS>");
                Environment.SetEnvironmentVariable("TEAMCITY_BUILD_PROPERTIES_FILE", m_TfsState.Write("build.properties", "teamcity.build.id=77"));
                // The configured certificate path must exist; a file is written there only when
                // none is present.
                var certificate = RaltaZaAppSettings.Instance.CodeSigningCertificate.Value;
                if (!File.Exists(certificate))
                    folder.Write(certificate, "certificate");
                var sink = new SmtpSink();
                try
                {
                    RunManager.GetRunner(args, typeof(SuiteRunner)).Execute();
                    var mail = sink.Mail();

                    var suiteDisk = Path.Combine(disk, "Suites", "1.2.3.0 [Main 100]");
                    Assert.Contains("ProductVersion=1.2.3.0", File.ReadAllText(Path.Combine(suiteDisk, "CloudShell", "Data", "Runtime", "Runtime.msi")));
                    Assert.True(File.Exists(Path.Combine(suiteDisk, "Docs", "ConfigKeys.csv")));
                    Assert.True(File.Exists(Path.Combine(args.MsiRoot, "ProductInfo.xml")));
                    // The signing tool was given the runtime msi inside MsiRoot.
                    Assert.Contains(Path.Combine(args.MsiRoot, "CloudShell", "Runtime", "Runtime.msi"), File.ReadAllText(Path.Combine(m_TfsState.Path, "signtool.log")));
                    Assert.Contains("SUCCEEDED", mail);
                    Assert.Contains("value=\"1.2.3.0001\"", File.ReadAllText(Path.Combine(m_TfsState.Path, "globallists.xml")));
                }
                finally
                {
                    sink.Dispose();
                    Environment.SetEnvironmentVariable("TEAMCITY_BUILD_PROPERTIES_FILE", null);
                    // The disk folder only exists if the run got as far as shipping.
                    if (Directory.Exists(disk))
                        Directory.Delete(disk, true);
                }
            }
        }

        [Fact]
        public void Suite_ObfuscationThatRenamesOtherwiseThanTheVerifiedMap_Fails()
        {
            using (var remote = new PitcherRemote())
            using (var folder = new TempFolder())
            {
                // The verified map renames Suite.Info to zz, which the produced Map.xml must not
                // match.
                var args = WriteSuiteSource(remote, folder, "zz", true);

                var exception = Assert.Throws<RaltaZaFailedException>(() => RunManager.GetRunner(args, typeof(SuiteRunner)).Execute());

                Assert.Equal("Obfuscation map differs from the verified map", exception.Message);
                // The time stamp and Map.xml were both written before the failure, so the run
                // fails at comparing the maps.
                Assert.Contains("<Changeset>100</Changeset>", File.ReadAllText(Path.Combine(folder.Path, "Setup/Output/Suite/Shared/Data/TimeStamp.txt")));
                Assert.Contains(@"<type name=""Suite.Info"" newname=", File.ReadAllText(Path.Combine(args.BinariesRoot, "Obfuscated", "Map.xml")));
            }
        }

        /// <summary>
        /// A Suite source tree at changeset 100 of $/Suite/Main: the setup repository beside dev.git, the version assembly (1.2.3.0, hotfix 0)
        /// compiled into the binaries, and the Dotfuscator project whose verified map renames its one type to the given name.
        /// </summary>
        private static SuiteArgs WriteSuiteSource(PitcherRemote remote, TempFolder folder, string verifiedName, bool isEscrow)
        {
            // A bare clone of dev.git named setup.git is made beside it, in the folder
            // PitcherRemote names.
            remote.Git(Environment.GetEnvironmentVariable("PitcherRemote"), "clone -q --bare dev.git setup.git");
            var args = new SuiteArgs { SolutionRoot = folder.Path, SourceControlRoot = "$/Suite/Main", BuildFlavor = BuildFlavor.Release, Changeset = 100, IsEscrow = isEscrow };
            // BinariesRoot must exist before the compiler writes the version assembly into it.
            Directory.CreateDirectory(args.BinariesRoot);
            var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters(new string[0], args.PathToVersionAssembly),
                "[assembly: System.Reflection.AssemblyFileVersion(\"1.2.3.0\")] [assembly: System.Reflection.AssemblyInformationalVersion(\"v1.2.3-0, c100\")] namespace Suite { public class Info { } }");
            // Stops the test here if the version assembly did not compile.
            Assert.False(compiled.Errors.HasErrors);
            folder.Write("Build/Obfuscation/Dotfuscator.xml", @"<dotfuscator><input><asmlist><inputassembly>
  <file dir=""${BinariesRoot}"" name=""QualiSystems.Infrastructure.Common.dll"" />
</inputassembly></asmlist></input><output>
  <file dir=""${BinariesRoot}\Obfuscated"" />
</output><renaming><mapping><mapoutput overwrite=""true"">
  <file dir=""${BinariesRoot}\Obfuscated"" name=""Map.xml"" />
</mapoutput></mapping></renaming></dotfuscator>");
            // The verified map expects Suite.Info to be renamed to verifiedName.
            folder.Write("Build/Obfuscation/VerifiedMap.xml", @"<dotfuscatorMap><module name=""QualiSystems.Infrastructure.Common.dll""><type name=""Suite.Info"" newname=""" + verifiedName + @""" /></module></dotfuscatorMap>");
            return args;
        }

        /// <summary>
        /// Appends a PendingChange under $/Proj/Main; workspaces.xml must already exist from
        /// MapWorkspace, or the read fails.
        /// </summary>
        private void PendChange(TempFolder folder, string file, string type)
        {
            m_TfsState.Write("workspaces.xml", File.ReadAllText(Path.Combine(m_TfsState.Path, "workspaces.xml")).Replace("</Workspace>",
                "<PendingChange serverItem=\"$/Proj/Main/" + file + "\" localItem=\"" + Path.Combine(folder.Path, file) + "\" type=\"" + type + "\" itemType=\"File\" /></Workspace>"));
        }

        private void MapWorkspace(TempFolder folder, string serverPath, string file, string text)
        {
            // Overwrites workspaces.xml with one workspace, dropping any pending changes written
            // before.
            m_TfsState.Write("workspaces.xml", "<Workspaces><Workspace name=\"ws\"><Mapping serverItem=\"" + serverPath + "\" localItem=\"" + folder.Path + "\" /></Workspace></Workspaces>");
            // The server copy lies under vc plus the server path without its $, so $/Proj/Main
            // with App/App.cs gives vc/Proj/Main/App/App.cs.
            m_TfsState.Write("vc" + serverPath.Substring(1) + "/" + file, text);
            folder.Write(file, text);
        }
    }
}
