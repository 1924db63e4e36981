/*
 * Returns the full path of a named VM on a host, using credentials.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers.Vm
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface IVmNameRetrieverBlock
    {
        string FullVmPath(string vmname, string vmHostName, string vmUsername, string vmPassword);
    }
}
