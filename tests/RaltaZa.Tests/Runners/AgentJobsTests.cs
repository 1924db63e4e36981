/*
 * Runs the AgentPrep and AgentMaintenance runners end to end and checks what they leave behind:
 * the request log and shutdown file under WINDOWS_STANDIN_ROOT, registry values, files under the
 * temp folder, the git clone, database files and agent records. The constructor resets the four
 * service keys and recreates them through sc.exe for every test, then moves PATH and the current
 * folder. Dispose puts PATH and the current folder back, so tests here change process-wide state
 * that other code in the same process also sees.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using RaltaZa.Helpers;
using RaltaZa.Runners;
using RaltaZa.Runners.AgentMaintenance;
using RaltaZa.Runners.AgentPrep;
using ValraLor.Infrastructure.Common.Helpers;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    /// <summary>
    /// AgentPrep and AgentMaintenance with the Windows tools' stand-ins (stubs/WindowsTools, stubs/powershell) first on PATH,
    /// their state in a temp folder, Mono's registry in another and the current folder holding the Windows paths the jobs check.
    /// The services are made with the sc.exe stand-in: MSSQLSERVER running, MSSQL$X stopped and disabled, a TeamCity agent and a spooler.
    /// </summary>
    public class AgentJobsTests : IDisposable
    {
        /// <summary>
        /// Prefix of the service keys; the constructor's cleanup and ServiceValue append a service
        /// name to it.
        /// </summary>
        private const string Services = @"SYSTEM\CurrentControlSet\Services\";
        /// <summary>
        /// Found by walking five folders up from the test binaries' folder, so it depends on the
        /// build output layout.
        /// </summary>
        private static readonly string m_Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
        private readonly TempFolder m_Folder = new TempFolder();
        /// <summary>
        /// PATH and the current folder are captured when the instance is made, before the
        /// constructor changes them, so Dispose can restore them.
        /// </summary>
        private readonly string m_Path = Environment.GetEnvironmentVariable("PATH");
        private readonly string m_PreviousDirectory = Environment.CurrentDirectory;

        public AgentJobsTests()
        {
            StandIns.MonoRegistry();
            Environment.SetEnvironmentVariable("WINDOWS_STANDIN_ROOT", Path.Combine(m_Folder.Path, "windows"));
            // Prepending puts the WindowsTools and powershell stubs folders ahead of the existing
            // PATH, so programs the jobs start by name are looked up there first.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(m_Stubs, "WindowsTools") + Path.PathSeparator + Path.Combine(m_Stubs, "powershell") + Path.PathSeparator + m_Path);
            // With the temp folder as the current folder, a Windows-style path such as C:\Program
            // Files\... is a relative name on a Unix file system and lands inside it.
            Environment.CurrentDirectory = m_Folder.Path;
            // The backslash and forward-slash spellings name different entries on a Unix file
            // system, so each gets its own link to the same node.exe.
            m_Folder.Link(@"C:\Program Files\nodejs\node.exe", Path.Combine(m_Stubs, "WindowsTools/node.exe"));
            m_Folder.Link("C:/Program Files/nodejs/node.exe", Path.Combine(m_Stubs, "WindowsTools/node.exe"));
            m_Folder.Write(@"C:\Program Files (x86)\Microsoft SDKs\TypeScript\1.4\tsc.exe", "");
            Directory.CreateDirectory(Path.Combine(m_Folder.Path, @"C:\Users\Public\Desktop"));
            // Keys left by an earlier test are removed first; passing false makes a missing key no
            // error.
            foreach (var service in new[] { "MSSQLSERVER", "MSSQL$X", "TCBuildAgent", "Spooler" })
                Registry.LocalMachine.DeleteSubKeyTree(Services + service, false);
            // MSSQLSERVER starts on demand and is running, MSSQL$X is disabled and stopped, the
            // agent starts automatically, and Spooler runs on auto as a service the jobs should
            // leave alone.
            Run("sc.exe", "create MSSQLSERVER start= demand binPath= sqlservr.exe");
            Run("sc.exe", "start MSSQLSERVER");
            Run("sc.exe", "create MSSQL$X start= disabled binPath= sqlservr.exe DisplayName= \"SQL Server (X)\"");
            Run("sc.exe", "create TCBuildAgent start= auto binPath= agent.exe DisplayName= \"TeamCity Build Agent\"");
            Run("sc.exe", "create Spooler start= auto binPath= spoolsv.exe");
            Run("sc.exe", "start Spooler");
        }

        public void Dispose()
        {
            // The current folder goes back first, because the temp folder about to be deleted is
            // the current folder.
            Environment.CurrentDirectory = m_PreviousDirectory;
            Environment.SetEnvironmentVariable("PATH", m_Path);
            Environment.SetEnvironmentVariable("WINDOWS_STANDIN_ROOT", null);
            m_Folder.Dispose();
        }

        [Fact]
        public void AgentPrep_SetsUpSqlServerTheRegistryTheRunnerAndPitcher_ThenSchedulesTheRestart()
        {
            using (new SqlServerStandIn())
            using (var pitcher = new PitcherRemote())
            {
                RunManager.GetRunner(new AgentPrepArgs { SolutionRoot = m_Folder.Path, SkipScreenResolution = true }, typeof(AgentPrepRunner)).Execute();

                // Skip(6) passes over the six sc.exe requests made by the constructor, so only the
                // job's own requests are compared, in order.
                Assert.Equal(new[] { "aspnet_regiis.exe -i", "sc.exe config MSSQLSERVER start= delayed-auto",
                    "sc.exe failure MSSQLSERVER actions= restart/60000/restart/60000/restart/60000 reset= 86400", "sc.exe config TCBuildAgent start= disabled",
                    "shutdown.exe /r /f /t 30 /c Daily agent Restart in 30 seconds. You can run 'shutdown.exe /a' to abort" },
                    File.ReadAllLines(Path.Combine(m_Folder.Path, "windows/requests.log")).Skip(6));
                // Service Start values are 2 for automatic and 4 for disabled: MSSQLSERVER moves
                // from demand to 2 with DelayedAutostart 1, the agent is disabled, and Spooler
                // keeps the 2 it was created with.
                Assert.Equal(new object[] { 2, 1, 4, 2 },
                    new[] { ServiceValue("MSSQLSERVER", "Start"), ServiceValue("MSSQLSERVER", "DelayedAutostart"), ServiceValue("TCBuildAgent", "Start"), ServiceValue("Spooler", "Start") });
                Assert.Equal(100000, Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\Zoom").GetValue("ZoomFactor"));
                Assert.Equal(1, Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon").GetValue("AutoAdminLogon"));
                Assert.Equal(@"C:\AldeRix\Runner\RaltaZa.exe agent", File.ReadAllText(Path.Combine(m_Folder.Path, @"C:\Users\Public\Desktop", "StartTeamCityAgent.bat")));
                // The runner folder must hold exactly the files of the executing folder, compared
                // by sorted name.
                Assert.Equal(Directory.GetFiles(PathHelper.GetExecutingDirectory()).Select(Path.GetFileName).OrderBy(f => f),
                    Directory.GetFiles(Path.Combine(m_Folder.Path, @"C:\AldeRix\Runner")).Select(Path.GetFileName).OrderBy(f => f));
                // git prints the URL followed by a newline, hence the \n on the expected value.
                Assert.Equal(Environment.GetEnvironmentVariable("PitcherRemote") + "/dev.git\n", pitcher.Git(Path.Combine(pitcher.PitcherFolder, "dev"), "remote get-url origin"));
                Assert.StartsWith("restart in 30 seconds", File.ReadAllText(Path.Combine(m_Folder.Path, "windows/shutdown")));
            }
        }

        [Fact]
        public void AgentPrep_RunningSqlInstance_FailsBeforeTheAgentIsChanged()
        {
            // Starting the second instance breaks the rule that other instances are stopped and
            // disabled.
            Run("sc.exe", "start MSSQL$X");
            var runner = RunManager.GetRunner(new AgentPrepArgs { SolutionRoot = m_Folder.Path, SkipScreenResolution = true }, typeof(AgentPrepRunner));

            using (new SqlServerStandIn())
            {
                // ConsoleOutput.Of captures what the failing run printed, so the message naming
                // the instance by its display name can be checked after the exception.
                var output = ConsoleOutput.Of(() => Assert.Equal("SQL Server not ready", Assert.Throws<RaltaZaFailedException>(() => runner.Execute()).FailureReason));
                Assert.Contains("Service 'SQL Server (X)' must be stopped and disabled.", output);
            }

            // The agent keeps Start 2 and no shutdown file exists, so the failure comes before the
            // agent is changed or a restart is scheduled.
            Assert.Equal(2, ServiceValue("TCBuildAgent", "Start"));
            Assert.False(File.Exists(Path.Combine(m_Folder.Path, "windows/shutdown")));
        }

        [Fact]
        public void AgentPrep_McAfeeRunning_FailsUnlessSkipAntiVirus()
        {
            // A copy of /bin/sleep named McShield gives a process with that name, which runs for
            // the 60 seconds passed as its argument.
            var mcShield = Path.Combine(m_Folder.Path, "McShield");
            File.Copy("/bin/sleep", mcShield);
            var process = Process.Start(new ProcessStartInfo(mcShield, "60") { UseShellExecute = false });
            try
            {
                using (new SqlServerStandIn())
                using (new PitcherRemote())
                {
                    var runner = RunManager.GetRunner(new AgentPrepArgs { SolutionRoot = m_Folder.Path, SkipScreenResolution = true }, typeof(AgentPrepRunner));
                    // The first run fails without writing the desktop batch file; the second, with
                    // SkipAntiVirus, runs through to the shutdown while the process is still
                    // alive.
                    Assert.Equal("McAfee is running", Assert.Throws<RaltaZaFailedException>(() => runner.Execute()).FailureReason);
                    Assert.False(File.Exists(Path.Combine(m_Folder.Path, @"C:\Users\Public\Desktop", "StartTeamCityAgent.bat")));

                    RunManager.GetRunner(new AgentPrepArgs { SolutionRoot = m_Folder.Path, SkipScreenResolution = true, SkipAntiVirus = true }, typeof(AgentPrepRunner)).Execute();
                    Assert.True(File.Exists(Path.Combine(m_Folder.Path, "windows/shutdown")));
                }
            }
            finally
            {
                // Kill in finally stops the sleep process even when an assertion fails.
                process.Kill();
            }
        }

        [Fact]
        public void AgentMaintenance_DropsTheTestsDatabasesAndDisablesTheAgentOnTeamCity_ThenSchedulesTheRestart()
        {
            // agent.name names which agent record the job acts on: agent1, id 7, and not agent2.
            var properties = m_Folder.Write("build.properties", "agent.name=agent1\n");
            using (var teamCity = new TeamCityServerStandIn())
            using (var sql = new SqlServerStandIn())
            {
                teamCity.Write("agents.json", "[{id:7,name:'agent1'},{id:8,name:'agent2'}]");
                Environment.SetEnvironmentVariable("TEAMCITY_BUILD_PROPERTIES_FILE", properties);
                try
                {
                    // Opening and disposing a connection creates each database, one .sqlite file
                    // in DataFolder apiece.
                    foreach (var database in new[] { "Tests_A", "Tests_B_Snapshot", "Keep_C" })
                        sql.Open(database).Dispose();

                    RunManager.GetRunner(new AgentMaintenanceArgs { SolutionRoot = m_Folder.Path, BuildId = 4711, SkipScreenResolution = true }, typeof(AgentMaintenanceRunner)).Execute();
                }
                finally
                {
                    Environment.SetEnvironmentVariable("TEAMCITY_BUILD_PROPERTIES_FILE", null);
                }

                // Tests_A and Tests_B_Snapshot are gone, while Keep_C and master remain.
                Assert.Equal(new[] { "Keep_C", "master" }, Directory.GetFiles(sql.DataFolder, "*.sqlite").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n));
                var agents = teamCity.Read("agents");
                // agent1 is disabled, while agent2 has no enabled value, so its cast gives null.
                Assert.Equal(new bool?[] { false, null }, agents.Select(a => (bool?)a["enabled"]));
                Assert.Equal("Agent restarting after maintenance", (string)agents[0]["enabledInfo"]["comment"]);
                // 4 means disabled.
                Assert.Equal(4, ServiceValue("TCBuildAgent", "Start"));
                Assert.StartsWith("restart in 30 seconds", File.ReadAllText(Path.Combine(m_Folder.Path, "windows/shutdown")));
            }
        }

        /// <summary>
        /// The service key must exist; the value comes back as the registry holds it, such as an
        /// int for Start.
        /// </summary>
        private static object ServiceValue(string service, string name)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(Services + service))
            {
                return key.GetValue(name);
            }
        }

        /// <summary>
        /// Runs a program and asserts exit code 0; its output is read and dropped so the process
        /// can't block on a full pipe.
        /// </summary>
        private static void Run(string program, string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }
    }
}
