/*
 * Prepares a VM in one pass. It connects to the host, then either reverts the VM to a snapshot or
 * clones it under a new name. After the connection is disposed, it can optionally power off and
 * delete the original VM. Which steps run depends only on whether NewVmName and DeleteVm are
 * empty.
 */
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.VmWare;
using RaltaZa.Helpers.Vm;
using RaltaZa.Logging;

namespace RaltaZa.Runners.PrepareVm
{
    [Intercept("LoggingInterceptor")]
    public class PrepareVmRunner : IRunner
    {
        #region variables

        private readonly IPrepareVmArgs m_Args;
        private readonly ICloneVmBlock m_CloneVmBlock;
        private readonly IConnectVmBlock m_ConnectVmBlock;
        private readonly IDeleteVmBlock m_DeleteVmBlock;
        private readonly IRaltaZaLogger m_Logger;

        #endregion

        #region constructor

        public PrepareVmRunner(IPrepareVmArgs args,IConnectVmBlock connectVmBlock, ICloneVmBlock cloneVmBlock, IDeleteVmBlock deleteVmBlock, IRaltaZaLogger logger )
        {
            m_Args = args;
            m_ConnectVmBlock = connectVmBlock;
            m_CloneVmBlock = cloneVmBlock;
            m_DeleteVmBlock = deleteVmBlock;
            m_Logger = logger;
        }

        #endregion

        #region methods

        public void Execute()
        {
            // The connection is disposed before the delete step, so deletion runs outside it.
            using (var vm = m_ConnectVmBlock.ConnectVm( m_Args.HostName , m_Args.User , m_Args.Password , m_Args.VmName))
            {
                // With neither option set, the VM is reverted. With NewVmName "vm2", VmName is
                // cloned from SnapshotName into vm2. With only DeleteVm set, both branches are
                // skipped and the VM is just deleted.
                if (ShouldRevertMachine())
                {
                    m_Logger.Info("The following machine:  " + m_Args.VmName + " will be reverted to this snapshot: " + m_Args.SnapshotName);
                    vm.RevertToSnapshot(m_Args.SnapshotName);
                }
                else if (ShouldCloneMachine())
                {
                    m_Logger.Info("The Following Machine will be cloned: " + m_Args.NewVmName);
                    m_CloneVmBlock.CloneStartVm(m_Args.VmName, m_Args.HostName, m_Args.User, m_Args.Password, m_Args.NewVmName,m_Args.SnapshotName);
                }
            }

            // Deletion targets VmName, not the clone, so with both options set the source VM is
            // cloned and then deleted.
            if (!ShouldKeepMachine())
            {
                m_Logger.Info("The following machine will be deleted: " + m_Args.VmName);
               m_DeleteVmBlock.PowerOff_DeleteVm(m_Args.VmName,m_Args.HostName,m_Args.User,m_Args.Password);
            }
            else
            {
                m_Logger.Info("Since no parameter was given machine will not be deleted");
            }
            
        }

        #endregion

        #region properties

        public string Name
        {
            get { return GetType().Name; }
        }

        private bool ShouldRevertMachine()
        {
            // The non-short-circuit & evaluates both sides, and for bools it gives the same result
            // as &&.
            return string.IsNullOrEmpty(m_Args.NewVmName) & string.IsNullOrEmpty(m_Args.DeleteVm);
        }

        private bool ShouldCloneMachine()
        {
            return !string.IsNullOrEmpty(m_Args.NewVmName);
        }

        private bool ShouldKeepMachine()
        {
            return string.IsNullOrEmpty(m_Args.DeleteVm);
        }

        #endregion
    }
}
