/*
 * Builds a solution tree in which Setup/Input/<product>/CloudShell.xml files say what to copy into
 * the drop, adds prebuilt Debug output for two products, and drives LazyRunner through Run with
 * shortcut strings. The constructor changes PATH and TFS_STANDIN_ROOT, and Dispose puts them back,
 * so each test starts from the same process environment. Assertions compare the built DLL with its
 * copy in the drop and read the started.log files left under Binaries/Debug/Drop/CloudShell.
 */
using System;
using System.IO;
using RaltaZa.Runners;
using RaltaZa.Runners.Lazy;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    /// <summary>
    /// Lazy with the product programs' stand-ins (stubs/Products) first on PATH: they record each start in the drop folder they run in.
    /// The source tree is a TFS stand-in workspace whose Build/Build.sln builds QsResourceManager.dll.
    /// </summary>
    public class LazyRunnerTests : IDisposable
    {
        private readonly TempFolder m_Solution = new TempFolder();
        private readonly TempFolder m_Tfs = new TempFolder();
        /// <summary>
        /// PATH is captured before the constructor prepends the products folder, so Dispose can
        /// restore the exact earlier value.
        /// </summary>
        private readonly string m_Path = Environment.GetEnvironmentVariable("PATH");

        public LazyRunnerTests()
        {
            var products = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/Products"));
            Environment.SetEnvironmentVariable("PATH", products + Path.PathSeparator + m_Path);
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", m_Tfs.Path);
            // The ResourceManager entry copies the DLL that Build.sln produces. The TorlatoServer
            // and Portal entries copy whole folders that already exist under Binaries/Debug.
            m_Solution.Write("Setup/Input/ResourceManager/CloudShell.xml", "<CopyFiles><Copy Source=\"QsResourceManager.dll\" Target=\".\" /></CopyFiles>");
            foreach (var product in new[] { "TorlatoServer", "Portal" })
                m_Solution.Write("Setup/Input/" + product + "/CloudShell.xml", "<CopyFiles><Copy Source=\"" + product + "\" Target=\".\" /></CopyFiles>");
            m_Solution.Write("Binaries/Debug/TorlatoServer/QsServer.dll", "qs");
            m_Solution.Write("Binaries/Debug/Portal/Config/Web.config", "po");
            DemoSolution.Write(m_Solution, "Build/Build.sln", libName: "QsResourceManager");
            // The pending edit to Build/Lib/Lib.cs is the workspace change the runner sees and
            // builds.
            m_Tfs.Write("workspaces.xml", "<Workspaces><Workspace name=\"ws\"><Mapping serverItem=\"$/Suite/Main\" localItem=\"" + m_Solution.Path + "\" />" +
                "<PendingChange serverItem=\"$/Suite/Main/Build/Lib/Lib.cs\" localItem=\"" + Path.Combine(m_Solution.Path, "Build", "Lib", "Lib.cs") + "\" type=\"Edit\" itemType=\"File\" /></Workspace></Workspaces>");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PATH", m_Path);
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", null);
            m_Solution.Dispose();
            m_Tfs.Dispose();
        }

        [Fact]
        public void Lazy_BuildsThePendingChangesCopiesAndRunsTwoProducts_AndCopiesAndSilentlyConfiguresAnotherWithItsDatabase()
        {
            // The first call uses only a shortcut string. The second call also passes Db "dev1",
            // which must reappear as /Db:dev1 in the asserted command line.
            Run("rmpo");
            Run("qs/=@@", "dev1");

            // The DLL in the drop must be a byte-for-byte copy of the one built into
            // Binaries/Debug.
            Assert.Equal(File.ReadAllBytes(Path.Combine(m_Solution.Path, "Binaries/Debug/QsResourceManager.dll")),
                         File.ReadAllBytes(Path.Combine(m_Solution.Path, "Binaries/Debug/Drop/CloudShell/ResourceManager/QsResourceManager.dll")));
            Assert.Equal("QsResourceManager.exe", Read("ResourceManager/started.log"));
            Assert.Equal("QsPortalIisExpressWatchDog.exe console", Read("Portal/Config/started.log"));
            // The drop folder for this product is Server, not the TorlatoServer name used under
            // Setup/Input.
            Assert.Equal("QsConfig.exe /silent /Db:dev1", Read("Server/started.log"));
        }

        [Fact]
        public void Lazy_UnknownShortcut_Fails()
        {
            var exception = Assert.Throws<RaltaZaFailedException>(() => Run("zz"));

            // The whole exception Message is compared, not just FailureReason, so the text must
            // match exactly.
            Assert.Equal("Unknown shortcut: zz", exception.Message);
        }

        private void Run(string lazyArgs, string db = null)
        {
            // Every run uses the same SolutionRoot. Only the shortcut string and the database
            // change from call to call.
            RunManager.GetRunner(new LazyArgs { SolutionRoot = m_Solution.Path, Args = lazyArgs, Db = db, Verbose = true }, typeof(LazyRunner)).Execute();
        }

        private string Read(string dropPath)
        {
            // Trim removes surrounding whitespace, such as a trailing newline, so only the
            // recorded command line is compared.
            return File.ReadAllText(Path.Combine(m_Solution.Path, "Binaries/Debug/Drop/CloudShell", dropPath)).Trim();
        }
    }
}
