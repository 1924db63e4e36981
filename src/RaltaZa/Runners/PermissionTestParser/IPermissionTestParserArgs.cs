/*
 * Artifact path, version, solution root and build flavor; it does not extend IBuildInfo, though it
 * repeats two of its members.
 */
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.PermissionTestParser
{
    public interface IPermissionTestParserArgs
    {
        string ArtifactPermissionPath { get; }
        string Version { get; }
        string SolutionRoot { get; }
        BuildFlavor BuildFlavor { get; }
    }
}
