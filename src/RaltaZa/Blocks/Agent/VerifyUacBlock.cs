/*
 * Fails the agent check when User Account Control is on. It reads the EnableLUA value under the
 * HKLM system policies key, opened read-only.
 */
using Microsoft.Win32;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Agent
{
    internal class VerifyUacBlock : IVerifyUacBlock
    {
        private readonly IRaltaZaLogger m_Logger;

        public VerifyUacBlock(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }

        public void Verify()
        {
            object enableLUA;
            using (RegistryKey myKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System", false))
            {
                enableLUA = myKey.GetValue("EnableLUA");
            }
            // A missing value, or any value other than 1, passes; only a value that converts to 1
            // logs an error and throws.
            if (enableLUA != null && System.Convert.ToInt32(enableLUA) == 1)
            {
                m_Logger.ErrorFormat("UAC is enabled - Please disable UAC.");
                throw new RaltaZaFailedException("UAC is enabled");
            }
        }
    }
}
