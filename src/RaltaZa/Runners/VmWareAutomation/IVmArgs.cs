/*
 * Build settings plus VM login, host, file and snapshot values and a mode; Revert is 0, so an
 * unset mode means Revert.
 */
namespace RaltaZa.Runners.VmWareAutomation
{
    public interface IVmArgs : IBuildInfo
    {
        string VmUsername { get; }
        string VmPassword { get; }
        string VmHostName { get; }
        string VmFileName { get; }
        string VmSnapshotName { get; }
        string DeleteVm { get; }
        VmRunnerMode Mode { get; }
    }

    public enum VmRunnerMode
    {
        Revert,
        Shutdown
    }
}
