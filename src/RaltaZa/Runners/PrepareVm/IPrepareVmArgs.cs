/*
 * Build settings plus login, VM and host names, a snapshot, a new VM name, and DeleteVm held as a
 * string rather than a bool.
 */
namespace RaltaZa.Runners.PrepareVm
{
    public interface IPrepareVmArgs : IBuildInfo
    {
        string User { get; }
        string Password { get; }
        string VmName { get; }
        string HostName { get; }
        string SnapshotName { get; }
        string NewVmName { get; }
        string DeleteVm { get; }
    }
}
