/*
 * Runs one action on a virtual machine, chosen by its arguments. It connects to the machine. In
 * Revert mode it rolls the machine back to a named snapshot; in any other mode it shuts the
 * machine down. Then, if DeleteVm holds any text, a separate block powers the machine off and
 * deletes it.
 */
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.VmWare;
using RaltaZa.Helpers.Vm;
using RaltaZa.Logging;

namespace RaltaZa.Runners.VmWareAutomation
{
    [Intercept("LoggingInterceptor")]
    public class VmRunner : IRunner
    {
        private readonly IVmArgs m_Args;
        private readonly IConnectVmBlock m_ConnectVmBlock;
        private readonly IDeleteVmBlock m_DeleteVmBlock;
        private readonly IRaltaZaLogger m_Logger;

        public VmRunner(IVmArgs args, IConnectVmBlock connectVmBlock, IDeleteVmBlock deleteVmBlock, IRaltaZaLogger logger)
        {
            m_Args = args;
            m_ConnectVmBlock = connectVmBlock;
            m_DeleteVmBlock = deleteVmBlock;
            m_Logger = logger;
        }

        #region Implementation of IRunner

        public void Execute()
        {
            // This check runs before connecting, so a missing snapshot name fails without opening
            // a connection.
            if (m_Args.Mode == VmRunnerMode.Revert && string.IsNullOrEmpty(m_Args.VmSnapshotName))
                throw new RaltaZaFailedException("VmSnapshotName is required when Mode is Revert");

            // The using block disposes the connection before deletion is attempted.
            using (var vm = m_ConnectVmBlock.ConnectVm(m_Args.VmHostName, m_Args.VmUsername, m_Args.VmPassword, m_Args.VmFileName))
            {
                if (m_Args.Mode == VmRunnerMode.Revert)
                    vm.RevertToSnapshot(m_Args.VmSnapshotName);
                else
                    vm.Shutdown();
            }

            // The text of DeleteVm is never read. Any non-empty value turns deletion on.
            if (!string.IsNullOrEmpty(m_Args.DeleteVm))
            {
                m_Logger.Info("The following machine will be deleted: {0}", m_Args.VmFileName);
                m_DeleteVmBlock.PowerOff_DeleteVm(m_Args.VmFileName, m_Args.VmHostName, m_Args.VmUsername, m_Args.VmPassword);
            }
        }

        #endregion

        #region Implementation of IChainableRunnerElement

        public string Name
        {
            get { return GetType().Name; }
        }

        #endregion
    }
}
