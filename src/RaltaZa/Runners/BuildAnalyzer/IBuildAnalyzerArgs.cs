/*
 * Build settings plus the failing build's 64-bit id and a stability flag.
 */
namespace RaltaZa.Runners.BuildAnalyzer
{
    public interface IBuildAnalyzerArgs : IBuildInfo
    {
        long FailingBuildId { get; }
        bool IsStable { get; }
    }
}
