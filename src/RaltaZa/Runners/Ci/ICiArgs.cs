/*
 * CI build settings: a settable version, brand list, suite source path, hotfix and changeset
 * numbers, escrow flag and solutions to build.
 */
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.Ci
{
    public interface ICiArgs : IBuildInfo
    {
        string Version { get; set; }
        BrandName[] Brands { get; }
        string SourceSuitePath { get; }
        int Hotfix { get; }
        int Changeset { get; }
        bool IsEscrow { get; }
        string[] SolutionsToBuild { get; }
    }
}
