/*
 * Manages Windows services by name: create and delete, set the logon account, recovery options
 * with a reset timeout, and a start mode of delayed auto, manual or disabled.
 */
using System;

namespace RaltaZa.Helpers
{
    public interface IWindowsServiceHelper
    {
        void SetRecoveryOptions(string serviceName, string actions, TimeSpan resetTimeout);
        void SetDelayedAutostart(string serviceName);
        void Create(string serviceName, string exePath);
        void Delete(string serviceName);
        void SetLogon(string serviceName, string username, string password);
        void SetServiceStartToManual(string serviceName);
        void SetServiceStartToDisabled(string serviceName);
    }
}
