/*
 * Runs the silent product setup inside a newly created machine, then collects evidence and tears
 * the machine down whatever the outcome. The machine path is resolved from the args and a
 * logged-in connection is opened. A cmd.exe command line built by the formatter block is then run
 * in the guest. In the finally block the code maps the machine's share, stops the product
 * processes, copies the configuration log, takes a screenshot, powers off and deletes the machine,
 * and sets the local PowerShell policy back to Restricted. The connection stays open until that
 * cleanup ends, because the screenshot step uses it.
 */
namespace RaltaZa.Blocks.VmWare
{
    using System;

    using RaltaZa.Blocks.Remote;
    using RaltaZa.Helpers.Vm;
    using RaltaZa.Runners.InstallationFlow;

    /// <summary>
    /// Execute Installation Block
    /// </summary>
    public class ExecuteInstallationBlock : IExecuteInstallationBlock
    {
        private readonly IDeleteVmBlock m_DeleteVmBlock;

        private readonly ISetPowershellPolicyBlock m_SetPowershellPolicy;

        private readonly IGetLogsBlock m_GetLogsBlock;

        private readonly IVmNameRetrieverBlock m_VmNameRetrieverBlock;

        /// <summary>
        /// args object
        /// </summary>
        private readonly IInstallationFlowArgs m_Args;

        private readonly IConnectToVCenterBlock m_ConnectToVCenterBlock;

        private readonly IInstallationFlowRunnerArgsFormatter m_InstallationFlowRunnerArgsFormatter;

        private readonly IKillQsBlock m_killQsBlock;

        private readonly INetUseBlock m_NetUseBlock;

        private readonly ITakePrintScreenBlock m_PrintScreenBlock;

        /// <summary>
        /// Default Ctor
        /// </summary>
        /// <param name="args">
        /// The m args.
        /// </param>
        /// <param name="netUseBlock">
        /// The m net use block.
        /// </param>
        /// <param name="installationFlowRunnerArgsFormatter">
        /// The m installation flow runner args formatter.
        /// </param>
        /// <param name="vmNameRetrieverBlock"></param>
        /// <param name="connectToVCenterBlock"></param>
        /// <param name="killQsBlock"></param>
        /// <param name="deleteVmBlock"></param>
        /// <param name="setPowershellPolicy"></param>
        /// <param name="getLogsBlock"></param>
        /// <param name="printScreenBlock"></param>
        public ExecuteInstallationBlock(
            IInstallationFlowArgs args,
            INetUseBlock netUseBlock,
            IInstallationFlowRunnerArgsFormatter installationFlowRunnerArgsFormatter,
            IVmNameRetrieverBlock vmNameRetrieverBlock,
            IConnectToVCenterBlock connectToVCenterBlock,
            IKillQsBlock killQsBlock,
            IDeleteVmBlock deleteVmBlock,
            ISetPowershellPolicyBlock setPowershellPolicy,
            IGetLogsBlock getLogsBlock,
            ITakePrintScreenBlock printScreenBlock)
        {
            this.m_Args = args;
            this.m_NetUseBlock = netUseBlock;
            this.m_InstallationFlowRunnerArgsFormatter = installationFlowRunnerArgsFormatter;
            this.m_VmNameRetrieverBlock = vmNameRetrieverBlock;
            this.m_ConnectToVCenterBlock = connectToVCenterBlock;
            this.m_killQsBlock = killQsBlock;
            this.m_DeleteVmBlock = deleteVmBlock;
            this.m_SetPowershellPolicy = setPowershellPolicy;
            this.m_GetLogsBlock = getLogsBlock;
            this.m_PrintScreenBlock = printScreenBlock;
        }

        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="ipAddress">
        /// The ip Address.
        /// </param>
        public void ExecuteInstallationQsSetup(string ipAddress)
        {

            // vmFilename names the new machine, not the source. The same value is later passed to
            // the delete block, so the path resolved here and the machine deleted at the end are
            // the same one.
            var pathToNewVm = this.m_VmNameRetrieverBlock.FullVmPath(
                this.m_Args.vmFilename,
                this.m_Args.hostName,
                this.m_Args.userName,
                this.m_Args.password);

            // ConnectedToNewVm returns a connection that is already logged into the guest. The
            // using block disposes it only after the finally block below has finished, so the
            // screenshot call still has a live connection.
            using (var connectedVm = this.m_ConnectToVCenterBlock.ConnectedToNewVm(pathToNewVm))
            {
                var commandLine = this.m_InstallationFlowRunnerArgsFormatter.GetCommandLineArgs(this.m_Args.SuiteLocation);
                try
                {
                    // Runs cmd.exe in the guest with the formatter's arguments, which store the
                    // build credentials with cmdkey and chain the setup with /silent and /answers,
                    // under a ten-minute limit. Any exception it throws still runs the cleanup
                    // below and then propagates.
                    connectedVm.RunProgramInGuest(@"c:\Windows\System32\cmd.exe", TimeSpan.FromMinutes(10), commandLine);
                }
                finally
                {
                    // The cleanup runs in a fixed order. The share is mapped with the guest
                    // credentials first so that the later UNC access to the administrative C$
                    // share can authenticate. Power-off and delete come after every step that
                    // still needs the machine running.
                    var path = @"\\" + ipAddress;
                    this.m_NetUseBlock.Use(path, this.m_Args.VmUser, this.m_Args.VmPassword);
                    this.m_killQsBlock.KillQsProcess(ipAddress);
                    this.m_GetLogsBlock.GetLogs(@"\\"+ipAddress +@"\C$\Program Files (x86)\QualiSystems\CloudShell\Server\Logs\QsConfig.log.txt");
                    this.m_PrintScreenBlock.TakePrintScreen(connectedVm, @"\\nas1.example\Shared\TestingAutomation\SetupAutomation\PS\NewInstallationFlow\ScreenShotsInstalaltionFlow");
                    this.m_DeleteVmBlock.PowerOff_DeleteVm(this.m_Args.vmFilename, this.m_Args.hostName, this.m_Args.userName, this.m_Args.password);
                    // Sets the local policy back from the Unrestricted value the installation-flow
                    // runner applies at its start. It runs only if every earlier cleanup call
                    // returns normally.
                    this.m_SetPowershellPolicy.SetPolicyPowershell("Restricted");
                }
            }
        }

    }
}
