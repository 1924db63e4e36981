/*
 * Connects to a named VM on a host with credentials, returning a connected VM.
 */
using RaltaZa.Helpers.Vm;

namespace RaltaZa.Blocks.VmWare
{
    public interface IConnectVmBlock
    {
        IConnectedVm ConnectVm(string hostName, string userName, string password, string vmName);
    }
}
