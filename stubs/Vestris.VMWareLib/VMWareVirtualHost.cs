// Stand-in for Vestris.VMWareLib's VMWareVirtualHost: connecting to a vCenter host is finding its folder under
// the stand-in root; opening a VM is finding the VM's folder under the host's.
using System.IO;

namespace Vestris.VMWareLib
{
    public class VMWareVirtualHost
    {
        private const string FailedToConnectMessage = "Failed to connect to host or proxy";

        private string m_HostFolder;

        public void ConnectToVMWareVIServer(string hostName, string username, string password)
        {
            var root = StandInLayout.GetRoot();
            var hostFolder = StandInLayout.Under(root, hostName);
            if (hostFolder == null || !Directory.Exists(hostFolder))
            {
                throw new VMWareException(FailedToConnectMessage);
            }

            m_HostFolder = hostFolder;
        }

        public VMWareVirtualMachine Open(string fileName)
        {
            if (m_HostFolder == null)
            {
                throw new VMWareException("Not connected to a VMware host");
            }

            var vmFolder = StandInLayout.Under(m_HostFolder, fileName);
            if (vmFolder == null || !Directory.Exists(vmFolder))
            {
                throw new VMWareException(string.Format("The virtual machine '{0}' was not found on the host", fileName));
            }

            return new VMWareVirtualMachine(vmFolder);
        }
    }
}
