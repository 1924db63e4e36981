// Stand-in for Vestris.VMWareLib's VMWareSnapshot: reverting copies the snapshot's saved VM folder state back.
using System;

namespace Vestris.VMWareLib
{
    public class VMWareSnapshot : IDisposable
    {
        private readonly VMWareVirtualMachine m_VirtualMachine;
        private readonly string m_SnapshotFolder;

        internal VMWareSnapshot(VMWareVirtualMachine virtualMachine, string snapshotFolder)
        {
            m_VirtualMachine = virtualMachine;
            m_SnapshotFolder = snapshotFolder;
        }

        /// <summary>
        /// Both arguments are ignored, unlike VMWareLib, which hands them to VIX.
        /// </summary>
        public void RevertToSnapshot(int powerOnOptions, int timeoutInSeconds)
        {
            m_VirtualMachine.RevertTo(m_SnapshotFolder);
        }

        public void Dispose()
        {
        }
    }
}
