/*
 * Build settings plus a settable solution, catalog and integer core count.
 */
namespace RaltaZa.Runners.ParallelBuild
{
    public interface IParallelBuildArgs : IBuildInfo
    {
        string Solution { get; set; }
        string Catalog { get; set; }
        int Cores { get; set; }
    }
}
