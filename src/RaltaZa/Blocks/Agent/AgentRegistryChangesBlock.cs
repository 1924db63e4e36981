/*
 * Writes three values under HKEY_CURRENT_USER in the 64-bit registry view: an Internet Explorer
 * zoom factor and two Windows Error Reporting flags. Each log line is written after its writes, so
 * it appears only if those writes did not throw.
 */
using Microsoft.Win32;
using RaltaZa.Logging;
using ValraLor.Infrastructure.Common.FileSystem;


namespace RaltaZa.Blocks.Agent
{
    public class AgentRegistryChangesBlock : IAgentRegistryChangesBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IRegistrySystem m_RegistrySystem;

        public AgentRegistryChangesBlock(IRaltaZaLogger logger, IRegistrySystem registrySystem)
        {
            m_Logger = logger;
            m_RegistrySystem = registrySystem;
        }

        public void Change()
        {
            m_RegistrySystem.WriteValue(@"Software\Microsoft\Internet Explorer\Zoom", "ZoomFactor", 100000, RegistryHive.CurrentUser, RegistryView.Registry64);
            m_Logger.Info(@"Creating registry key: CurrentUser\Software\Microsoft\Internet Explorer\Zoom\ZoomFactor");

            // Both flags are passed as the double literal 1d, while the zoom factor above is an
            // int; the registry value kind that results is decided by IRegistrySystem.WriteValue.
            m_RegistrySystem.WriteValue(@"Software\Microsoft\Windows\Windows Error Reporting", "Disabled", 1d, RegistryHive.CurrentUser, RegistryView.Registry64);
            m_RegistrySystem.WriteValue(@"Software\Microsoft\Windows\Windows Error Reporting", "DontShowUI", 1d, RegistryHive.CurrentUser, RegistryView.Registry64);
            m_Logger.Info(@"Disable Windows Error Reporting");
        }
    }
}
