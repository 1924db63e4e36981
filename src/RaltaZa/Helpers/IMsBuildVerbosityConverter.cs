/*
 * Maps a BuildVerbosity value to the verbosity string MSBuild expects.
 */
using RaltaZa.Runners;

namespace RaltaZa.Helpers
{
    public interface IMsBuildVerbosityConverter
    {
        string GetMsBuildVerbosity(BuildVerbosity verbosity);
    }
}
