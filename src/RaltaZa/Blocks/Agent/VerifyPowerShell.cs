/*
 * Checks the PowerShell version by running powershell.exe with an expression that prints
 * $PSVersionTable.PSVersion. The check fails unless the output shows major version 2 or 4 with
 * minor version 0.
 */
using RaltaZa.Helpers;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Agent
{
    class VerifyPowerShell : IVerifyPowerShell
    {
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;
        private readonly IRaltaZaLogger m_Logger;

        public VerifyPowerShell(
            IProcessRunnerHelper processRunnerHelper, 
            IRaltaZaLogger logger)
        {
            m_ProcessRunnerHelper = processRunnerHelper;
            m_Logger = logger;
        }

        public void Verify()
        {
            var result = m_ProcessRunnerHelper.Run("powershell.exe", "$PSVersionTable.PSVersion", null, 0, true, true);
            // PSVersion prints as a table with Major and Minor columns, so "2      0" matches the
            // values 2 and 0 separated by column padding. Versions such as 3.0 or 5.1 fail.
            if (!result.Output.Contains("2      0") && !result.Output.Contains("4      0"))
            {
                m_Logger.Error("Wrong PowerShell version found");
                throw new RaltaZaFailedException("Wrong PowerShell Version");
            }
        }
    }
}
