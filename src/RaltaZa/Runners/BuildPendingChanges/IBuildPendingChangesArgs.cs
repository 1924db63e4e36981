/*
 * Build settings plus a catalog string and an integer core count.
 */
namespace RaltaZa.Runners.BuildPendingChanges
{
    public interface IBuildPendingChangesArgs : IBuildInfo
    {
        string Catalog { get; }
        int Cores { get; }
    }
}
