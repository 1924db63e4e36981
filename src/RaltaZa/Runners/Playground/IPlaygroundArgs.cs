/*
 * Build settings plus a solution, a tests catalog file and settable MSBuild arguments.
 */
namespace RaltaZa.Runners.Playground
{
    public interface IPlaygroundArgs : IBuildInfo
    {
        string SolutionToBuild { get; }
        string TestsCatalogFile { get; }
        string MsBuildArgs { get; set; }
    }
}
