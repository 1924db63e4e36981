/*
 * Clones a VM from a file and snapshot on a host, starts it, and returns a string.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers.Vm
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ICloneVmBlock
    {
        string CloneStartVm(string vmname, string vmHostName, string vmUsername, string vmPassword, string vmFileName, string vmSnapshotName);
    }
}
