/*
 * Build settings plus VM address and login values and lower-case host, VM name and user credential
 * properties.
 */
namespace RaltaZa.Runners.FastQsConfig
{
    public interface IFastQsConfigArgs : IBuildInfo
    {
        string Ip_Vm { get; }
        string VmUser { get; }
        string VmPassword { get; }
        string password { get; }
        string userName { get; }
        string hostName { get; }
        string vmName { get; }
    }
}
