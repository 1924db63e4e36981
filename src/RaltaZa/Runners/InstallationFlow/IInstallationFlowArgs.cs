/*
 * Every member is settable: host login, VM name, address and login, snapshot and file names, and
 * the suite location; names keep their mixed casing, such as hostName beside VmUser.
 */
namespace RaltaZa.Runners.InstallationFlow
{
    public interface IInstallationFlowArgs : IBuildInfo
    {
        string hostName { get; set; }
        string userName { get; set; }
        string password { get; set; }
        string vmName { get; set; }
        string VmUser { get; set; }
        string VmPassword { get; set; }
        string Ip_Vm { get; set; }
        string vmSnapshotName { get; set; }
        string vmFilename { get; set; }
        string SuiteLocation { get; set; }
    }
}
