/*
 * Clones a virtual machine from a snapshot and starts it by running a bundled PowerShell script,
 * then returns the IP address parsed from the script's output. Each argument is quoted and
 * appended as a named script parameter. The connection helper script is deployed into the same
 * folder as the main script.
 */
using System;
using RaltaZa.Logging;
using ValraLor.Infrastructure.Common.Helpers;
using RaltaZa.Runners;
using Vestris.VMWareLib;

namespace RaltaZa.Helpers.Vm
{
    public class CloneVmBlock : ICloneVmBlock
    {
        private readonly IRaltaZaLogger m_Logger;

        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;

        private readonly IIpRetriever m_IpRetriever;

        private readonly IDeployFile m_DeployFile;

        public CloneVmBlock(IProcessRunnerHelper processRunnerHelper, IRaltaZaLogger logger,
            IIpRetriever ipRetriever, IDeployFile deployFile)
        {
            this.m_ProcessRunnerHelper = processRunnerHelper;
            this.m_Logger = logger;
            this.m_IpRetriever = ipRetriever;
            this.m_DeployFile = deployFile;
        }

        public string CloneStartVm(string vmname, string vmHostName, string vmUsername, string vmPassword,
            string vmFileName, string vmSnapshotName)
        {
            vmname = PowerShellArgument.Quote(vmname);
            vmHostName = PowerShellArgument.Quote(vmHostName);
            vmUsername = PowerShellArgument.Quote(vmUsername);
            vmPassword = PowerShellArgument.Quote(vmPassword);
            vmFileName = PowerShellArgument.Quote(vmFileName);
            vmSnapshotName = PowerShellArgument.Quote(vmSnapshotName);

            // The switch names are matched against the script's parameters, so renaming one here
            // requires the same change in CloneStartVM.ps1.
            var vmNameParam = " -name " + vmname;
            var cloneNameParam = " -cloneName " + vmFileName;
            var snapshotNameParam = " -snapshotName " + vmSnapshotName;
            var vmHostParam = " -viServerAddress " + vmHostName;
            var vmUsarnameParam = " -viServerLogin " + vmUsername;
            var vmPasswordParam = " -viServerPasword " + vmPassword;

            var scriptFilePath = m_DeployFile.DeployScriptFile("CloneStartVM.ps1");
            // Its returned path is not used; the file is only written into the same VmScripts
            // folder as the main script.
            this.m_DeployFile.DeployScriptFile("ViServer.Connect.ps1");

            // The resulting command line is the script path followed by -name, -cloneName,
            // -snapshotName, -viServerAddress, -viServerLogin and -viServerPasword, each with its
            // quoted value.
            var script = scriptFilePath + vmNameParam + cloneNameParam + snapshotNameParam +
                         vmHostParam + vmUsarnameParam + vmPasswordParam;

            var r = this.m_ProcessRunnerHelper.Run("powershell", script, null, 0, true);
            // Yields an empty string when the output holds no "IP : " line.
            return m_IpRetriever.ExtractIp(r.Output);
        }
    }
}
