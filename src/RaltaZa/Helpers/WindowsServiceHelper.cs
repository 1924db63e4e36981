/*
 * Configures Windows services by running sc.exe with create, delete, config and failure commands.
 * Each option is written as "name= value" with a space after the equals sign, as sc.exe requires.
 */
using System;
using RaltaZa.Runners;

namespace RaltaZa.Helpers
{
    public class WindowsServiceHelper : IWindowsServiceHelper
    {
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;

        public WindowsServiceHelper(IProcessRunnerHelper processRunnerHelper)
        {
            this.m_ProcessRunnerHelper = processRunnerHelper;
        }

        public void SetRecoveryOptions(string serviceName, string actions, TimeSpan resetTimeout)
        {
            // The reset period goes in seconds, e.g. a one-day TimeSpan gives reset= 86400. The
            // actions string is passed through verbatim, e.g. restart/60000.
            this.m_ProcessRunnerHelper.Run("sc.exe", $"failure \"{serviceName}\" actions= {actions} reset= {resetTimeout.TotalSeconds}");
        }

        public void SetDelayedAutostart(string serviceName)
        {
            this.m_ProcessRunnerHelper.Run("sc.exe", $"config \"{serviceName}\" start= delayed-auto");
        }

        public void Create(string serviceName, string exePath)
        {
            // New services start automatically; the executable path is quoted so that spaces stay
            // within one argument.
            this.m_ProcessRunnerHelper.Run("sc.exe", $"create \"{serviceName}\" start= auto binPath= \"{exePath}\"");
        }

        public void Delete(string serviceName)
        {
            this.m_ProcessRunnerHelper.Run("sc.exe", $"delete \"{serviceName}\"");
        }

        public void SetLogon(string serviceName, string username, string password)
        {
            // Only the service name and the password are quoted; the username is inserted as
            // given.
            this.m_ProcessRunnerHelper.Run("sc.exe", $"config \"{serviceName}\" obj= {username} password= \"{password}\"");
        }

        public void SetServiceStartToManual(string serviceName)
        {
            // start= demand is the sc.exe value for manual start.
            this.m_ProcessRunnerHelper.Run("sc.exe", $"config \"{serviceName}\" start= demand");
        }

        public void SetServiceStartToDisabled(string serviceName)
        {
            this.m_ProcessRunnerHelper.Run("sc.exe", $"config \"{serviceName}\" start= disabled");
        }
    }
}
