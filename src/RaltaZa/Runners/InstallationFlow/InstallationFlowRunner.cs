/*
 * Drives the full installation test. It relaxes the local PowerShell execution policy, resolves
 * the source machine's path and connects to it through the host. It then clones and starts a new
 * machine from the named snapshot and hands the new machine's IP to the installation block. The
 * Unrestricted policy set here is returned to Restricted only by that block's cleanup, so an
 * exception thrown before the installation step leaves the policy Unrestricted.
 */
namespace RaltaZa.Runners.InstallationFlow
{
    using Autofac.Extras.DynamicProxy2;

    using RaltaZa.Blocks.VmWare;
    using RaltaZa.Helpers.Vm;

    /// <summary>
    /// Command runner for the installation flow
    /// </summary>
    [Intercept("LoggingInterceptor")]
    public class InstallationFlowRunner : IRunner
    {
        #region Constants and Fields
        /// <summary>
        /// The m _ args.
        /// </summary>
        private readonly IInstallationFlowArgs m_Args;

        /// <summary>
        /// Clones the source machine and returns the new machine's IP address. That IP is the only
        /// value Execute passes on to the installation step.
        /// </summary>
        private readonly ICloneVmBlock m_CloneStartVmBlock;

        private readonly IConnectToVCenterBlock m_ConnectToVCenterBlock;

        private readonly IExecuteInstallationBlock m_ExecuteInstallationBlock;

        private readonly ISetPowershellPolicyBlock m_SetPowershellPolicy;

        private readonly IVmNameRetrieverBlock m_VmNameRetrieverBlock;
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Default Ctor
        /// </summary>
        public InstallationFlowRunner(
            IInstallationFlowArgs args,
            ICloneVmBlock cloneStartVmBlock,
            IVmNameRetrieverBlock vmNameRetrieverBlock,
            IExecuteInstallationBlock executeInstallationBlock,
            ISetPowershellPolicyBlock setPowershellPolicy,
            IConnectToVCenterBlock connectToVCenterBlock)
        {
            this.m_Args = args;
            this.m_CloneStartVmBlock = cloneStartVmBlock;
            this.m_VmNameRetrieverBlock = vmNameRetrieverBlock;
            this.m_ExecuteInstallationBlock = executeInstallationBlock;
            this.m_SetPowershellPolicy = setPowershellPolicy;
            this.m_ConnectToVCenterBlock = connectToVCenterBlock;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the name of the runner.
        /// </summary>
        public string Name
        {
            get
            {
                return this.GetType().Name;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The execute.
        /// </summary>
        public void Execute()
        {

            // The policy block runs set-executionpolicy through both the System32 and SysWOW64
            // cmd.exe, so the 64-bit and 32-bit PowerShell on this machine both get the setting.
            this.m_SetPowershellPolicy.SetPolicyPowershell("Unrestricted");

            // vmName is the source machine's short name, not a full path. FullVmPath turns it into
            // the path that ConnectedToHost expects, using the same host credentials.
            var pathVcenter = this.m_VmNameRetrieverBlock.FullVmPath(
                this.m_Args.vmName,
                this.m_Args.hostName,
                this.m_Args.userName,
                this.m_Args.password);

            // Connect to host
            this.m_ConnectToVCenterBlock.ConnectedToHost(pathVcenter);
   
            // clone the vm
            var newVmIp = this.m_CloneStartVmBlock.CloneStartVm(
                this.m_Args.vmName,
                this.m_Args.hostName,
                this.m_Args.userName,
                this.m_Args.password,
                this.m_Args.vmFilename,
                this.m_Args.vmSnapshotName);

            // execute installation inside the vm
            this.m_ExecuteInstallationBlock.ExecuteInstallationQsSetup(newVmIp);
            

        }
        #endregion
    }
}
