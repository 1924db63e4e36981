/*
 * Runs KnowledgeBaseCiRunner end to end over a temporary tree. The tree holds a one-project
 * solution whose build copies Site into _PublishedWebsites/KnowledgeBase, an IIS Express app host
 * config, and a 32-bit registry value that points IIS Express at the stubs folder. It also holds a
 * TFS workspace that maps $/Help to the local html folder. Each test runs the runner, then opens
 * html/CloudShell/help.zip to check which files were zipped and what the search index script
 * contains. The constructor rebuilds all of this before every test, and Dispose clears
 * TFS_STANDIN_ROOT and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using RaltaZa.Runners.KnowledgeBase;
using ValraLor.Infrastructure.Common.CopyFiles;
using ValraLor.Infrastructure.Common.FileSystem;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class KnowledgeBaseCiRunnerTests : IDisposable
    {
        /// <summary>
        /// The solution declares only Release|Any CPU, which is the configuration both tests select
        /// through BuildFlavor.Release.
        /// </summary>
        private const string Solution = @"Microsoft Visual Studio Solution File, Format Version 12.00
Project(""{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}"") = ""KnowledgeBase"", ""KnowledgeBase.csproj"", ""{6B1F5C0E-0D6A-4E8B-9B0E-1A2B3C4D5E6F}""
EndProject
Global
	GlobalSection(SolutionConfigurationPlatforms) = preSolution
		Release|Any CPU = Release|Any CPU
	EndGlobalSection
	GlobalSection(ProjectConfigurationPlatforms) = postSolution
		{6B1F5C0E-0D6A-4E8B-9B0E-1A2B3C4D5E6F}.Release|Any CPU.ActiveCfg = Release|Any CPU
		{6B1F5C0E-0D6A-4E8B-9B0E-1A2B3C4D5E6F}.Release|Any CPU.Build.0 = Release|Any CPU
	EndGlobalSection
EndGlobal";

        // publishes the site as a web application build does, to $(OutputPath)_PublishedWebsites/KnowledgeBase
        private const string Project = @"<Project DefaultTargets=""Build"" xmlns=""http://schemas.microsoft.com/developer/msbuild/2003"" ToolsVersion=""4.0"">
  <ItemGroup><Content Include=""Site/**/*"" /></ItemGroup>
  <Target Name=""Build"">
    <Copy SourceFiles=""@(Content)"" DestinationFiles=""@(Content->'$(OutputPath)_PublishedWebsites/KnowledgeBase/%(RecursiveDir)%(Filename)%(Extension)')"" />
  </Target>
</Project>";

        private const string AppHost = @"<configuration><system.applicationHost><sites><site name=""KnowledgeBase"" id=""1"">
  <application path=""/""><virtualDirectory path=""/"" physicalPath=""[QS_PORTAL_ROOT]"" /></application>
  <bindings><binding protocol=""http"" bindingInformation=""*:[QS_PORTAL_PORT]:localhost"" /></bindings>
</site></sites></system.applicationHost></configuration>";

        private readonly TempFolder m_Folder = new TempFolder();

        public KnowledgeBaseCiRunnerTests()
        {
            // Mono reads its registry from MONO_REGISTRY_PATH, so the InstallPath written next
            // lands in a registry folder beside the test binaries rather than a machine-wide one.
            var exeFolder = AppDomain.CurrentDomain.BaseDirectory;
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(exeFolder, "registry"));
            // Going five folders up from the test binaries reaches the folder that holds
            // stubs/IisExpress.
            var iisExpress = Path.GetFullPath(Path.Combine(exeFolder, "../../../../../stubs/IisExpress"));
            new RegistrySystem().WriteValue(@"SOFTWARE\Microsoft\IISExpress\10.0", "InstallPath", iisExpress, RegistryHive.LocalMachine, RegistryView.Registry32);
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", Path.Combine(m_Folder.Path, "tfs"));
            // The workspace maps $/Help to the html folder. HtmlSiteRoot points at that same
            // folder, so the zip the runner writes is a file inside the workspace.
            m_Folder.Write("tfs/workspaces.xml", "<Workspaces><Workspace name='kb' owner='builder'><Mapping serverItem='$/Help' localItem='" + Path.Combine(m_Folder.Path, "html") + "'/></Workspace></Workspaces>");
            // The server copy and the local copy both start as the text "old", so the byte
            // comparison at the end can only pass if the run replaced both.
            m_Folder.Write("tfs/vc/Help/CloudShell/help.zip", "old");
            m_Folder.Write("html/CloudShell/help.zip", "old");

            m_Folder.Write("Tools/KnowledgeBase/KnowledgeBase.sln", Solution);
            m_Folder.Write("Tools/KnowledgeBase/KnowledgeBase.csproj", Project);
            m_Folder.Write("Tools/KnowledgeBase/Site/PortalIisExpress80AppHost.config", AppHost);
            // The search script starts as nothing more than the opening of the pages array. Page
            // entries in it after the run come from the mirrored pages.
            m_Folder.Write("Tools/KnowledgeBase/Site/Scripts/tipuesearch_content-cloudshell.js", "var tipuesearch = {\"pages\":");
            m_Folder.Write("Tools/KnowledgeBase/Site/index.html", "<html><head><script src='Scripts/tipuesearch_content-cloudshell.js'></script></head><body>" +
                "<div class='row'><h2>Getting started</h2><p class='NNormal'>Install the server first.</p><a href='setup.html'>Setup</a></div></body></html>");
            m_Folder.Write("Tools/KnowledgeBase/Site/setup.html", "<html><body><div class='row'><h2>Setup</h2><p class='NNormal'>Run the installer.</p><a href='index.html'>Home</a></div></body></html>"); // HTTrack saves index.html beside the entry page
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", null);
            m_Folder.Dispose();
        }

        [Fact]
        public void KnowledgeBaseCi_MirrorsIndexesZipsAndChecksInTheSite()
        {
            // The runner reads the solution under Tools/KnowledgeBase of SolutionRoot and leaves
            // its result in HtmlSiteRoot.
            var args = new KnowledgeBaseCiArgs { SolutionRoot = m_Folder.Path, BuildFlavor = BuildFlavor.Release, HtmlSiteRoot = Path.Combine(m_Folder.Path, "html") };
            RunManager.GetRunner(args, typeof(KnowledgeBaseCiRunner)).Execute();

            using (var zip = new ZipFile(Path.Combine(m_Folder.Path, "html/CloudShell/help.zip")))
            {
                // Names are sorted ordinally, so "Scripts/..." (capital S, 0x53) comes before
                // "index.html" (i, 0x69). The expected list has exactly three names, so the
                // project files and the app host config must not be in the zip.
                Assert.Equal(new[] { "Scripts/tipuesearch_content-cloudshell.js", "index.html", "setup.html" }, zip.Cast<ZipEntry>().Select(e => e.Name).OrderBy(n => n, StringComparer.Ordinal));
                // One index entry per row: the title is the row's h2, the text is its p.NNormal,
                // tags are empty, and loc is the page path relative to the site root.
                Assert.Contains("{\"title\":\"Getting started\",\"text\":\"Install the server first.\",\"tags\":\"\",\"loc\":\"index.html\"}",
                    new StreamReader(zip.GetInputStream(zip.GetEntry("Scripts/tipuesearch_content-cloudshell.js"))).ReadToEnd());
            }
            // The check-in shows up as a changeset whose comment is "Help updated".
            Assert.Contains("comment=\"Help updated\"", File.ReadAllText(Path.Combine(m_Folder.Path, "tfs/changesets.xml")));
            // After the check-in, the server copy under tfs/vc matches the new local zip byte for
            // byte.
            Assert.Equal(File.ReadAllBytes(Path.Combine(m_Folder.Path, "html/CloudShell/help.zip")), File.ReadAllBytes(Path.Combine(m_Folder.Path, "tfs/vc/Help/CloudShell/help.zip")));
        }

        [Fact]
        public void KnowledgeBaseCi_IndexesEachRowOfAPageUnderItsOwnHeading()
        {
            // This index.html has CRLF line breaks, a paragraph that wraps across lines, an
            // escaped entity, two rows with headings, and a third row that has only a link.
            m_Folder.Write("Tools/KnowledgeBase/Site/index.html", "<html><head><script src='Scripts/tipuesearch_content-cloudshell.js'></script></head><body>\r\n" +
                "<div class='row'><h2>Getting started</h2><p class='NNormal'>Install the\r\nserver first &lt;as admin&gt;.</p></div>\r\n" +
                "<div class='row'><h2>Licensing</h2><p class='NNormal'>Enter the key.</p></div>\r\n<div class='row'><a href='setup.html'>Setup</a></div></body></html>");
            var args = new KnowledgeBaseCiArgs { SolutionRoot = m_Folder.Path, BuildFlavor = BuildFlavor.Release, HtmlSiteRoot = Path.Combine(m_Folder.Path, "html") };
            RunManager.GetRunner(args, typeof(KnowledgeBaseCiRunner)).Execute();

            using (var zip = new ZipFile(Path.Combine(m_Folder.Path, "html/CloudShell/help.zip")))
            {
                var index = new StreamReader(zip.GetInputStream(zip.GetEntry("Scripts/tipuesearch_content-cloudshell.js"))).ReadToEnd();
                // Worked example: "Install the\r\nserver first &lt;as admin&gt;." is indexed as
                // "Install the server first as admin.". The line break becomes one space and the
                // escaped angle brackets are dropped.
                Assert.Contains("{\"title\":\"Getting started\",\"text\":\"Install the server first as admin.\",\"tags\":\"\",\"loc\":\"index.html\"}", index);
                // The second row gets its own entry under its own heading, with the same loc as
                // the first. Nothing is asserted about the row that has no heading.
                Assert.Contains("{\"title\":\"Licensing\",\"text\":\"Enter the key.\",\"tags\":\"\",\"loc\":\"index.html\"}", index);
            }
        }
    }
}
