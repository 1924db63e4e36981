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
        private readonly IDeleteVmBlock m_IDeleteVmBlock;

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
        /// <param name="mArgs">
        /// The m args.
        /// </param>
        /// <param name="mNetUseBlock">
        /// The m net use block.
        /// </param>
        /// <param name="mInstallationFlowRunnerArgsFormatter">
        /// The m installation flow runner args formatter.
        /// </param>
        /// <param name="mVmNameRetrieverBlock"></param>
        /// <param name="mConnectToVCenterBlock"></param>
        /// <param name="mKillQsBlock"></param>
        /// <param name="mIDeleteVmBlock"></param>
        /// <param name="mSetPowershellPolicy"></param>
        /// <param name="mGetLogsBlock"></param>
        /// <param name="mPrintScreenBlock"></param>
        public ExecuteInstallationBlock(
            IInstallationFlowArgs mArgs,
            INetUseBlock mNetUseBlock,
            IInstallationFlowRunnerArgsFormatter mInstallationFlowRunnerArgsFormatter,
            IVmNameRetrieverBlock mVmNameRetrieverBlock,
            IConnectToVCenterBlock mConnectToVCenterBlock,
            IKillQsBlock mKillQsBlock,
            IDeleteVmBlock mIDeleteVmBlock,
            ISetPowershellPolicyBlock mSetPowershellPolicy,
            IGetLogsBlock mGetLogsBlock,
            ITakePrintScreenBlock mPrintScreenBlock)
        {
            this.m_Args = mArgs;
            this.m_NetUseBlock = mNetUseBlock;
            this.m_InstallationFlowRunnerArgsFormatter = mInstallationFlowRunnerArgsFormatter;
            this.m_VmNameRetrieverBlock = mVmNameRetrieverBlock;
            this.m_ConnectToVCenterBlock = mConnectToVCenterBlock;
            this.m_killQsBlock = mKillQsBlock;
            this.m_IDeleteVmBlock = mIDeleteVmBlock;
            this.m_SetPowershellPolicy = mSetPowershellPolicy;
            this.m_GetLogsBlock = mGetLogsBlock;
            this.m_PrintScreenBlock = mPrintScreenBlock;
        }

        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="ipAddress">
        /// The ip Address.
        /// </param>
        public void ExecuteInstallationQsSetup(string ipAddress)
        {

            var pathToNewVm = this.m_VmNameRetrieverBlock.FullVmPath(
                this.m_Args.vmFilename,
                this.m_Args.hostName,
                this.m_Args.userName,
                this.m_Args.password);

            using (var connectedVm = this.m_ConnectToVCenterBlock.ConnectedToNewVm(pathToNewVm))
            {
                var commandLine = this.m_InstallationFlowRunnerArgsFormatter.GetCommandLineArgs(this.m_Args.SuiteLocation);
                try
                {
                    connectedVm.RunProgramInGuest(@"c:\Windows\System32\cmd.exe", TimeSpan.FromMinutes(10), commandLine);
                }
                finally
                {
                    var path = @"\\" + ipAddress;
                    this.m_NetUseBlock.Use(path, this.m_Args.VmUser, this.m_Args.VmPassword);
                    this.m_killQsBlock.KillQsProcess(ipAddress);
                    this.m_GetLogsBlock.GetLogs(@"\\"+ipAddress +@"\C$\Program Files (x86)\QualiSystems\CloudShell\Server\Logs\QsConfig.log.txt");
                    this.m_PrintScreenBlock.TakePrintScreen(connectedVm, @"\\nas1.example\Shared\TestingAutomation\SetupAutomation\PS\NewInstallationFlow\ScreenShotsInstalaltionFlow");
                    this.m_IDeleteVmBlock.PowerOff_DeleteVm(this.m_Args.vmFilename, this.m_Args.hostName, this.m_Args.userName, this.m_Args.password);
                    this.m_SetPowershellPolicy.SetPolicyPowershell("Restricted");
                }
            }
        }

    }
}
