/*
 * Fails the agent check when a process named McShield is running, after logging an error that asks
 * for McAfee VirusScan to be removed.
 */
using System.Diagnostics;
using System.Linq;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Agent
{
    public class VerifyAntiVirusBlock : IVerifyAntiVirusBlock
    {
        private readonly IRaltaZaLogger m_Logger;

        public VerifyAntiVirusBlock(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }

        public void Verify()
        {
            // GetProcessesByName matches the process name without the ".exe" extension; any single
            // match is enough to fail.
            bool isMcAvailable = Process.GetProcessesByName("McShield").Any();
            if (isMcAvailable)
            {
                m_Logger.ErrorFormat("McAfee is running - Please uninstall McAfee Virus Scan.");
                throw new RaltaZaFailedException("McAfee is running");
            }
        }
    }
}
