/*
 * Opens connections to virtual machines through the injected connect block, always using the host
 * name, user and password from the shared installation-flow args. One method only connects to a
 * machine by its path. The other also logs into the guest with VmUser and VmPassword, which
 * callers need before they run programs inside it.
 */
namespace RaltaZa.Blocks.VmWare
{

    using RaltaZa.Helpers.Vm;
    using RaltaZa.Runners.InstallationFlow;

    public class ConnectToVCenterBlock : IConnectToVCenterBlock
    {

        /// <summary>
        /// args object
        /// </summary>
        private readonly IInstallationFlowArgs m_Args;
        private readonly IConnectVmBlock m_ConnectVmBlock;

        /// <summary>
        /// Default Ctor
        /// </summary>
        /// <param name="args">
        /// The m args.
        /// </param>
        /// <param name="connectVmBlock"></param>
        public ConnectToVCenterBlock(IInstallationFlowArgs args, IConnectVmBlock connectVmBlock)
        {
            this.m_Args = args;
            this.m_ConnectVmBlock = connectVmBlock;
        }

        public IConnectedVm ConnectedToHost(string pathVm)
        {

            return this.m_ConnectVmBlock.ConnectVm(this.m_Args.hostName, this.m_Args.userName, this.m_Args.password, pathVm);

        }

        public IConnectedVm ConnectedToNewVm(string pathNewVm)
        {
            var connectedVm = this.m_ConnectVmBlock.ConnectVm(this.m_Args.hostName, this.m_Args.userName, this.m_Args.password, pathNewVm);
            try
            {
                connectedVm.LoginInGuest(this.m_Args.VmUser, this.m_Args.VmPassword);
            }
            catch
            {
                // If the guest login throws, the connection is disposed before the exception is
                // rethrown, because the caller never receives it and so could not release it.
                connectedVm.Dispose();
                throw;
            }

            return connectedVm;

        }
    }
}
