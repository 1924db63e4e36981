/*
 * Connects to a VMware VI server with the given credentials, opens the named virtual machine there
 * and wraps it, with the logger, as a connected VM.
 */
using Vestris.VMWareLib;
using RaltaZa.Helpers.Vm;
using RaltaZa.Logging;

namespace RaltaZa.Blocks.VmWare
{
    public class ConnectVmBlock : IConnectVmBlock
    {
        private readonly IRaltaZaLogger m_Logger;

        public ConnectVmBlock(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }

        public IConnectedVm ConnectVm(string hostName, string userName, string password, string vmName)
        {
            var virtualHost = new VMWareVirtualHost();

            m_Logger.Info($"virtualHost.ConnectToVMWareVIServer VmHostName:{hostName} VmUsername:{userName}");
            // The connection must be made before Open, which looks the machine up on this host.
            virtualHost.ConnectToVMWareVIServer(hostName, userName, password);
            m_Logger.Info($"virtualHost.Open VmFileName:{vmName}");
            var virtualMachine = virtualHost.Open(vmName);
            return new ConnectedVm(virtualMachine, m_Logger);
        }
    }
}
