using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using RaltaZa.Runners.AgentMaintenance;
using RaltaZa.Runners.AgentPrep;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    /// <summary>
    /// AgentPrep and AgentMaintenance with the Windows tools' stand-ins (stubs/WindowsTools, stubs/powershell) first on PATH,
    /// their state in a temp folder, Mono's registry in another and the current folder holding the Windows paths the jobs check.
    /// </summary>
    public class AgentJobsTests : IDisposable
    {
        private static readonly string m_Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
        private readonly TempFolder m_Folder = new TempFolder();
        private readonly string m_Path = Environment.GetEnvironmentVariable("PATH");
        private readonly string m_PreviousDirectory = Environment.CurrentDirectory;

        public AgentJobsTests()
        {
            StandIns.MonoRegistry();
            Environment.SetEnvironmentVariable("WINDOWS_STANDIN_ROOT", Path.Combine(m_Folder.Path, "windows"));
            Environment.SetEnvironmentVariable("PATH", Path.Combine(m_Stubs, "WindowsTools") + Path.PathSeparator + Path.Combine(m_Stubs, "powershell") + Path.PathSeparator + m_Path);
            Environment.CurrentDirectory = m_Folder.Path;
            m_Folder.Link(@"C:\Program Files\nodejs\node.exe", Path.Combine(m_Stubs, "WindowsTools/node.exe"));
            m_Folder.Link("C:/Program Files/nodejs/node.exe", Path.Combine(m_Stubs, "WindowsTools/node.exe"));
            m_Folder.Write(@"C:\Program Files (x86)\Microsoft SDKs\TypeScript\1.4\tsc.exe", "");
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = m_PreviousDirectory;
            Environment.SetEnvironmentVariable("PATH", m_Path);
            Environment.SetEnvironmentVariable("WINDOWS_STANDIN_ROOT", null);
            m_Folder.Dispose();
        }

        [Fact]
        public void AgentPrep_RegistersAspNetAndSetsSqlServerToDelayedStart_ThenStopsAtServiceControllerUnderMono()
        {
            RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).DeleteSubKeyTree(@"SYSTEM\CurrentControlSet\Services\MSSQLSERVER", false);
            Run("sc.exe", "create MSSQLSERVER start= demand binPath= sqlservr.exe");
            var runner = RunManager.GetRunner(new AgentPrepArgs { SolutionRoot = m_Folder.Path, SkipScreenResolution = true }, typeof(AgentPrepRunner));

            Assert.Throws<NotImplementedException>(() => runner.Execute());

            Assert.Equal(new[] { "sc.exe create MSSQLSERVER start= demand binPath= sqlservr.exe", "aspnet_regiis.exe -i",
                "sc.exe config MSSQLSERVER start= delayed-auto", "sc.exe failure MSSQLSERVER actions= restart/60000/restart/60000/restart/60000 reset= 86400" },
                File.ReadAllLines(Path.Combine(m_Folder.Path, "windows/requests.log")));
            using (var service = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SYSTEM\CurrentControlSet\Services\MSSQLSERVER"))
            {
                Assert.Equal(2, service.GetValue("Start"));
                Assert.Equal(1, service.GetValue("DelayedAutostart"));
            }
        }

        [Fact]
        public void AgentMaintenance_DropsTheTestsDatabases_ThenStopsAtServiceControllerUnderMonoAndMailsTheInfraAlert()
        {
            using (var sql = new SqlServerStandIn())
            using (var smtp = new SmtpSink())
            {
                Directory.CreateDirectory(Path.Combine(m_Folder.Path, @"C:\Users\Public\Desktop"));
                foreach (var database in new[] { "Tests_A", "Tests_B_Snapshot", "Keep_C" })
                    sql.Open(database).Dispose();
                var runner = RunManager.GetRunner(new AgentMaintenanceArgs { SolutionRoot = m_Folder.Path, BuildId = 4711, SkipScreenResolution = true }, typeof(AgentMaintenanceRunner));

                Assert.Throws<NotImplementedException>(() => runner.Execute());

                using (var master = sql.Open("master"))
                using (var reader = new System.Data.SqlClient.SqlCommand("SELECT name FROM sys.databases", master).ExecuteReader())
                {
                    var names = new System.Collections.Generic.List<string>();
                    while (reader.Read()) names.Add(reader.GetString(0));
                    Assert.Contains("Keep_C", names);
                    Assert.DoesNotContain(names, name => name.StartsWith("Tests_"));
                }
                var mail = smtp.Mail();
                Assert.Contains("Maintenance Failed", mail);
                Assert.Contains("viewLog.html?buildId=4711", mail);
            }
        }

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
