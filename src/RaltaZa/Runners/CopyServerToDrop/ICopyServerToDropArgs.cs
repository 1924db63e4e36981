/*
 * Build settings plus a VM address and VM login values.
 */
namespace RaltaZa.Runners.CopyServerToDrop
{
    public interface ICopyServerToDropArgs : IBuildInfo
    {
        string Ip_Vm { get; }
        string VmUser { get; }
        string VmPassword { get; }
    }
}
