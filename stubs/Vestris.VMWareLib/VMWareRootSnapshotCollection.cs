// Stand-in for Vestris.VMWareLib's VMWareRootSnapshotCollection: the folders under <vm>/snapshots.
using System.IO;

namespace Vestris.VMWareLib
{
    public class VMWareRootSnapshotCollection
    {
        private readonly VMWareVirtualMachine m_VirtualMachine;
        private readonly string m_VmFolder;

        internal VMWareRootSnapshotCollection(VMWareVirtualMachine virtualMachine, string vmFolder)
        {
            m_VirtualMachine = virtualMachine;
            m_VmFolder = vmFolder;
        }

        public VMWareSnapshot GetNamedSnapshot(string name)
        {
            var snapshotFolder = StandInLayout.Under(Path.Combine(m_VmFolder, StandInLayout.SnapshotsFolderName), name);
            if (snapshotFolder == null || !Directory.Exists(snapshotFolder))
            {
                throw new VMWareException(string.Format("The snapshot '{0}' was not found", name));
            }

            return new VMWareSnapshot(m_VirtualMachine, snapshotFolder);
        }
    }
}
