using System;
using System.IO;
using System.Linq;
using RaltaZa.Helpers;
using RaltaZa.Runners.FastQsConfig;
using RaltaZa.Runners.InstallationFlow;
using ValraLor.Infrastructure.Common.CopyFiles;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    /// <summary>
    /// FastQsConfig and InstallationFlow on the VMware stand-in (VMs and the share stand-in's root in a temp folder),
    /// with the Windows tools', powershell's, taskkill's and the product programs' stand-ins first on PATH.
    /// </summary>
    public class VmInstallJobsTests : IDisposable
    {
        /// <summary>
        /// Found by walking up five levels from the test binaries' directory; static, so it is
        /// computed once for all instances.
        /// </summary>
        private static readonly string m_Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
        private readonly TempFolder m_Folder = new TempFolder();
        /// <summary>
        /// Captured before the constructor changes it, so Dispose can put back the original value.
        /// </summary>
        private readonly string m_Path = Environment.GetEnvironmentVariable("PATH");
        private readonly string m_PreviousDirectory = Environment.CurrentDirectory;

        public VmInstallJobsTests()
        {
            Environment.SetEnvironmentVariable("VM_STANDIN_ROOT", Path.Combine(m_Folder.Path, "vms"));
            Environment.SetEnvironmentVariable("WINDOWS_STANDIN_ROOT", Path.Combine(m_Folder.Path, "windows"));
            Environment.SetEnvironmentVariable("NET_USE_STANDIN_ROOT", Path.Combine(m_Folder.Path, "shares"));
            Environment.SetEnvironmentVariable("TASKKILL_STANDIN_LOG", Path.Combine(m_Folder.Path, "taskkill.log"));
            Environment.SetEnvironmentVariable("PATH", string.Join(Path.PathSeparator.ToString(), new[] { "WindowsTools", "powershell", "TaskKill", "Products" }.Select(s => Path.Combine(m_Stubs, s))) + Path.PathSeparator + m_Path);
            // Relative paths now resolve inside the temp folder.
            Environment.CurrentDirectory = m_Folder.Path;
        }

        public void Dispose()
        {
            // Done first so the folder deleted below is no longer the process's current directory.
            Environment.CurrentDirectory = m_PreviousDirectory;
            Environment.SetEnvironmentVariable("PATH", m_Path);
            Environment.SetEnvironmentVariable("VM_STANDIN_ROOT", null);
            Environment.SetEnvironmentVariable("WINDOWS_STANDIN_ROOT", null);
            Environment.SetEnvironmentVariable("NET_USE_STANDIN_ROOT", null);
            Environment.SetEnvironmentVariable("TASKKILL_STANDIN_LOG", null);
            m_Folder.Dispose();
        }

        [Fact]
        public void FastQsConfig_RestoresTheDatabase_CopiesQsConfigToTheVmAndRunsItSilently_ThenTakesAScreenShotIntoTheNas()
        {
            // Each batch file appends its own name to guest.log, so the log shows which batches
            // ran and in what order.
            foreach (var bat in new[] { "KillQsconfig", "RestoreDatabase", "AddQsConfig" })
                m_Folder.Write("vms/vc/qs/guest/C/keys/" + bat + ".bat", "echo " + bat + " >> guest.log");
            // The VM starts powered on.
            m_Folder.Write("vms/vc/qs/powerstate", "on");
            m_Folder.Write("sol/Setup/Input/Server/Server.xml", "<CopyFiles><Copy Source=\"QsConfig.exe\" Target=\".\" /></CopyFiles>");
            Directory.CreateDirectory(Path.Combine(m_Folder.Path, "sol/Binaries/Release"));
            // The product stub is copied in as QsConfig.exe under Binaries/Release to match
            // BuildFlavor.Release and the name listed in Server.xml.
            File.Copy(Path.Combine(m_Stubs, "Products/product"), Path.Combine(m_Folder.Path, "sol/Binaries/Release/QsConfig.exe"));
            // Links the VM IP's c$ share to the guest's C folder, so whatever is written through
            // the share appears in the guest.
            m_Folder.Link("shares/10.0.0.5/c$", Path.Combine(m_Folder.Path, "vms/vc/qs/guest/C"));
            var args = new FastQsConfigArgs { hostName = "vc", userName = "u", password = "p", vmName = "qs", SolutionRoot = Path.Combine(m_Folder.Path, "sol"),
                BuildFlavor = BuildFlavor.Release, Ip_Vm = "10.0.0.5", VmUser = "adm", VmPassword = "pw" };

            RunManager.GetRunner(args, typeof(FastQsConfigRunner)).Execute();

            Assert.Equal(new[] { "KillQsconfig", "RestoreDatabase", "AddQsConfig" }, Lines("vms/vc/qs/guest.log"));
            // started.log records each program launched in the guest along with its arguments.
            Assert.Equal(new[] { "QsConfig.exe /silent" }, Lines("vms/vc/qs/started.log"));
            // Exactly one png must exist anywhere under the screenshot folder.
            Assert.Single(Directory.GetFiles(Path.Combine(m_Folder.Path, "shares/nas1.example/Engineering/Builds/Tests/ScreenShotsFastQsConfig"), "*.png", SearchOption.AllDirectories));
        }

        [Theory]
        [InlineData("tmpl")]
        [InlineData("Win 10 (x64)")]
        public void InstallationFlow_InstallsTheSuiteSilentlyInAClone_ThenStopsTheProductPrintsItsLogTakesAScreenShotAndDeletesTheClone(string template)
        {
            m_Folder.Write("vms/vc/" + template + "/snapshots/Clean/disk.txt", "clean");
            // The snapshot needs cmd.exe in System32 so a clone made from it has a command shell.
            Directory.CreateDirectory(Path.Combine(m_Folder.Path, "vms/vc/" + template + "/snapshots/Clean/guest/C/Windows/System32"));
            File.Copy(Path.Combine(m_Stubs, "WindowsTools/cmd.exe"), Path.Combine(m_Folder.Path, "vms/vc/" + template + "/snapshots/Clean/guest/C/Windows/System32/cmd.exe"));
            // Write returns the path of the file it created, and File.Copy with overwrite replaces
            // that empty file with the product stub.
            File.Copy(Path.Combine(m_Stubs, "Products/product"), m_Folder.Write(@"suite/CloudShell\Data\QsSetup.exe", ""), true);
            // Created ahead of the run so Directory.GetFiles below sees an empty folder rather
            // than throwing when no screenshot was taken.
            var screenShots = Directory.CreateDirectory(Path.Combine(m_Folder.Path, "shares/nas1.example/Shared/TestingAutomation/SetupAutomation/PS/NewInstallationFlow/ScreenShotsInstalaltionFlow")).FullName;
            var args = new InstallationFlowArgs { hostName = "vc", userName = "builder", password = "pw", vmName = template, VmUser = "adm", VmPassword = "vpw",
                Ip_Vm = "0.0.0.0", vmFilename = template + "-ci-1", vmSnapshotName = "Clean", SuiteLocation = Path.Combine(m_Folder.Path, "suite") };

            var output = ConsoleOutput.Of(() => RunManager.GetRunner(args, typeof(InstallationFlowRunner)).Execute());

            // The captured console output must contain the installer's silent command line,
            // pointing at the answers file inside the suite folder.
            Assert.Contains("QsSetup.exe /silent /answers:" + Path.Combine(m_Folder.Path, "suite") + @"/CloudShell\Utilities\AnswerFiles\StandaloneSqlServer.xml", output);
            // No running process may have the vms folder in its command line, which shows the
            // product started from the clone has been stopped.
            Assert.DoesNotContain(Path.Combine(m_Folder.Path, "vms"), Processes());
            Assert.Single(Directory.GetFiles(screenShots, "*.png"));
            // The clone named by vmFilename must have been deleted.
            Assert.False(Directory.Exists(Path.Combine(m_Folder.Path, "vms/vc/" + template + "-ci-1")));
            Assert.Equal("builder", Lines("windows/cmdkey/builds").Single());
            Assert.Equal("Restricted", Lines("windows/executionpolicy").Single());
        }

        private static string Processes()
        {
            // ps -eo args= prints the full command line of every process with no header line.
            var ps = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("ps", "-eo args=") { UseShellExecute = false, RedirectStandardOutput = true });
            return ps.StandardOutput.ReadToEnd();
        }

        private string[] Lines(string relativePath)
        {
            // Lines are trimmed because "echo name >> file" writes a trailing space before the
            // line break.
            return File.ReadAllLines(Path.Combine(m_Folder.Path, relativePath)).Select(l => l.Trim()).ToArray();
        }
    }
}
