/*
 * Powers off and deletes virtual machines matching a name pattern by running a bundled PowerShell
 * script with the server address, login and password. The connection helper script is deployed
 * into the same folder as the main script before the run.
 */
using System;
using RaltaZa.Logging;

namespace RaltaZa.Helpers.Vm
{
    public class DeleteVmBlock : IDeleteVmBlock
    {
        private readonly IDeployFile m_DeployFile;

        private readonly IRaltaZaLogger m_Logger;

        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;

        public DeleteVmBlock(IProcessRunnerHelper processRunnerHelper, IRaltaZaLogger logger, IDeployFile deployFile)
        {
            this.m_ProcessRunnerHelper = processRunnerHelper;
            this.m_Logger = logger;
            this.m_DeployFile = deployFile;
        }

        public void PowerOff_DeleteVm(string vmname, string vmHostName, string vmUsername, string vmPassword)
        {
            vmname = PowerShellArgument.Quote(vmname);
            vmHostName = PowerShellArgument.Quote(vmHostName);
            vmUsername = PowerShellArgument.Quote(vmUsername);
            vmPassword = PowerShellArgument.Quote(vmPassword);
            // The name is passed as a pattern, so the script decides which clones match.
            var vmNameParam = " -cloneNamePattern " + vmname;
            // Address, login and password travel as one comma-separated value in that order, each
            // quoted first.
            var viSeverDataParam = $" -viServerData {vmHostName},{vmUsername},{vmPassword}";
            var scriptFilePath = m_DeployFile.DeployScriptFile("StopDeleteVM.ps1");
            this.m_DeployFile.DeployScriptFile("ViServer.Connect.ps1");

            var script = scriptFilePath + vmNameParam + viSeverDataParam;

            this.m_ProcessRunnerHelper.Run("powershell", script, null, 0, true);
        }
    }
}
