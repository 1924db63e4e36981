using Autofac.Extras.DynamicProxy2;
using RaltaZa.Helpers.Vm;

namespace RaltaZa.Blocks.VmWare
{
    /// <summary>
    /// Both methods return IConnectedVm; calls pass through the named LoggingInterceptor service.
    /// </summary>
    [InterceptAttribute("LoggingInterceptor")]
    public interface IConnectToVCenterBlock
    {
        /// <summary>
        /// method to connect on host
        /// </summary>
        IConnectedVm ConnectedToHost(string pathVm);

        /// <summary>
        /// Method to Connect to new VM
        /// </summary>
        IConnectedVm ConnectedToNewVm(string pathNewVm);
    }
}
