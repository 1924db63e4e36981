/*
 * Schedules a forced restart of the machine by running shutdown.exe. The switches are /r to
 * restart, /f to force applications to close, /t for the delay in seconds and /c for the message
 * shown to users.
 */
using System;
using RaltaZa.Helpers;
using RaltaZa.Logging;

namespace RaltaZa.Blocks.Agent
{
    internal class ShutdownComputerBlock : IShutdownComputerBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;
        const string Args = "/r /f /t {0} /c \"Daily agent Restart in 30 seconds. You can run 'shutdown.exe /a' to abort\"";

        public ShutdownComputerBlock(IRaltaZaLogger logger, IProcessRunnerHelper processRunnerHelper)
        {
            m_Logger = logger;
            m_ProcessRunnerHelper = processRunnerHelper;
        }

        public void Restart(TimeSpan timeoutBeforeShutdown)
        {
            // The delay is cut to whole seconds: a TimeSpan of 90.9 seconds gives "/t 90".
            string args = String.Format(Args, (int)timeoutBeforeShutdown.TotalSeconds);
            m_ProcessRunnerHelper.Run("shutdown.exe", args);
        }
    }
}
