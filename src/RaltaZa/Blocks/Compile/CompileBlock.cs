/*
 * Builds each given solution in turn by running the MSBuild program of the MsBuildPath setting,
 * with the build flavor as Configuration, BinariesRoot as the output folder, and the build's
 * verbosity converted to an MSBuild /v value. The first solution whose run exits non-zero stops
 * the loop with a RaltaZaFailedException.
 */
using System.IO;
using RaltaZa.Helpers;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Compile
{
    /// <summary>
    /// Builds each solution with MSBuild (the program the MsBuildPath setting names) into BinariesRoot.
    /// </summary>
    public class CompileBlock : ICompileBlock
    {
        private readonly IBuildInfo m_BuildInfo;
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;
        private readonly IMsBuildVerbosityConverter m_MsBuildVerbosityConverter;

        public CompileBlock(IBuildInfo buildInfo, IProcessRunnerHelper processRunnerHelper, IMsBuildVerbosityConverter msBuildVerbosityConverter)
        {
            m_BuildInfo = buildInfo;
            m_ProcessRunnerHelper = processRunnerHelper;
            m_MsBuildVerbosityConverter = msBuildVerbosityConverter;
        }

        public void Compile(params string[] solutionsToBuild)
        {
            foreach (var solutionPath in solutionsToBuild)
            {
                // the callers name their solutions Windows-style (Build\Build.sln); the MSBuild program gets this system's separators
                var solution = solutionPath.Replace('\\', Path.DirectorySeparatorChar);
                // A separator is added after BinariesRoot so the OutputPath value ends in one,
                // e.g. /b/bin gives "/p:OutputPath=/b/bin/". The quotes keep paths that contain
                // spaces as a single argument.
                var arguments = string.Format("\"{0}\" /p:Configuration={1} \"/p:OutputPath={2}{3}\" /v:{4}",
                                              solution, m_BuildInfo.BuildFlavor, m_BuildInfo.BinariesRoot, Path.DirectorySeparatorChar,
                                              m_MsBuildVerbosityConverter.GetMsBuildVerbosity(m_BuildInfo.Verbosity));

                // Runs in the solution's folder without throwing, so the exit-code check below
                // decides failure and names only the solution file.
                var result = m_ProcessRunnerHelper.Run(RaltaZaAppSettings.Instance.MsBuildPath.Value, arguments, Path.GetDirectoryName(solution), throwIfFailed: false);
                if (result.ExitCode != 0)
                    throw new RaltaZaFailedException(string.Format("Compilation of {0} failed", Path.GetFileName(solution)));
            }
        }
    }
}
