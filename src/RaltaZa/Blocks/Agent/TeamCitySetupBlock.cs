/*
 * Prepares a Windows machine to run the TeamCity agent in a console session instead of as a
 * service. It sets up Winlogon automatic logon in the 64-bit HKLM view and writes a batch file on
 * the public desktop that starts the runner in agent mode. It then registers that batch file under
 * the machine-wide Run key so it starts at logon. Last, it disables every installed service whose
 * display name contains "TeamCity Build Agent". Registry and file writes go through injected
 * abstractions, while services are found by calling ServiceController directly.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using Microsoft.Win32;
using RaltaZa.Helpers;
using ValraLor.Infrastructure.Common.FileSystem;
using ValraLor.Infrastructure.Common.Helpers;
using RaltaZa.Logging;

namespace RaltaZa.Blocks.Agent
{
    public class TeamCitySetupBlock : ITeamCitySetupBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IRegistrySystem m_RegistrySystem;
        private readonly IFileSystem m_FileSystem;
        private readonly IWindowsServiceHelper m_WindowsServiceHelper;
        private readonly ITeamCityInteractLogger m_TeamCityLogger;


        public TeamCitySetupBlock(IRaltaZaLogger logger,
            IRegistrySystem registrySystem,
            IFileSystem fileSystem,
            IWindowsServiceHelper windowsServiceHelper,
            ITeamCityInteractLogger teamCityLogger)
        {
            m_Logger = logger;
            m_RegistrySystem = registrySystem;
            m_FileSystem = fileSystem;
            m_WindowsServiceHelper = windowsServiceHelper;
            m_TeamCityLogger = teamCityLogger;
        }

        public void Prepare()
        {
            // Writing to the 64-bit registry view puts the values where a 64-bit Windows reads
            // them, even if this process runs as 32-bit. Setting AutoAdminLogon to 1 makes
            // Winlogon log on with the stored user name and password.
            m_RegistrySystem.WriteValue(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon", "DefaultUserName", "EXAMPLEDOMAIN\\builduser",
                RegistryHive.LocalMachine, RegistryView.Registry64);
            m_RegistrySystem.WriteValue(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon", "DefaultPassword", "<password>",
                RegistryHive.LocalMachine, RegistryView.Registry64);
            m_RegistrySystem.WriteValue(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon", "AutoAdminLogon", 1, RegistryHive.LocalMachine,
                RegistryView.Registry64);

            m_Logger.Info(@"Creating registry key: SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon\DefaultUserName");
            m_Logger.Info(@"Creating registry key: SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon\DefaultPassword");
            m_Logger.Info(@"Creating registry key: SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon\AutoAdminLogon");

            var filePath = m_FileSystem.Combine(@"C:\Users\Public\Desktop", "StartTeamCityAgent.bat");
            // The command starts the runner executable from the Runner folder under the fixed
            // install root, passing the agent argument.
            var fileContent = string.Format(@"{0}\Runner\{1} agent", @"C:\AldeRix", InstallAgentSpyBlock.RunnerExeName);
            m_FileSystem.WriteAllText(filePath, fileContent, false);
            m_Logger.Info("Creating the batch file that will start the TeamCity Agent in console mode.");

            m_RegistrySystem.WriteValue(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "StartTeamCityAgent",
                filePath, RegistryHive.LocalMachine, RegistryView.Registry64);
            m_Logger.Info(@"Creating registry key: SOFTWARE\Microsoft\Windows\CurrentVersion\Run\StartTeamCityAgent");
            
            // Services are matched by a substring of their display name, so every matching service
            // is disabled. On a machine with no matching service, nothing changes.
            var services = ServiceController.GetServices();
            services.Where(x => x.DisplayName.Contains("TeamCity Build Agent")).Select(c => c.ServiceName)
                .ForEach(f => m_WindowsServiceHelper.SetServiceStartToDisabled(f));
        }
    }
}
