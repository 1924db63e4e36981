/*
 * Powers off and deletes a named VM on a host, using credentials.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers.Vm
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface IDeleteVmBlock
    {
        void PowerOff_DeleteVm(string vmname, string vmHostName, string vmUsername, string vmPassword);
    }
}
