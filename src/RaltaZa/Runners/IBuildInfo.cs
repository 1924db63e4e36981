/*
 * Settings shared by most argument interfaces in this document: TeamCity flag, verbosity,
 * solution, binaries, drop, MSI and MSP roots, build name, flavor, platform, build info file and
 * version-file paths.
 */
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners
{
    public interface IBuildInfo
    {
        bool IsTeamCity { get; }
        BuildVerbosity Verbosity { get; }
        string SolutionRoot { get; }
        string BinariesWithoutFlavorRoot { get; }
        string BinariesRoot { get; }
        string BuildName { get; }
        BuildFlavor BuildFlavor { get; }
        string Platform { get; }
        string DropRoot { get; }
        string MsiRoot { get; }
        string BuildInfoCsPath { get; }
        string[] AllVersionFiles { get; }
        string MspRoot { get; }
    }
}
