/*
 * Build settings plus one solution to build and a binaries-cleanup flag.
 */
namespace RaltaZa.Runners.Compile
{
    public interface ICompileArgs : IBuildInfo
    {
        string SolutionToBuild { get; }
        bool ShouldCleanupBinaries { get; }
    }
}
