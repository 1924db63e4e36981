/*
 * Runs the Qs setup installation on the machine at a given IP address.
 */
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Helpers.Vm;

namespace RaltaZa.Blocks.VmWare
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface IExecuteInstallationBlock
    {
        void ExecuteInstallationQsSetup(string ipAddress);
    }
}
