/*
 * Copies the whole folder the running program executes from into a fixed runner folder, so the
 * program named by RunnerExeName is installed together with the files beside it.
 */
using System.IO;
using ValraLor.Infrastructure.Common.FileSystem;
using ValraLor.Infrastructure.Common.Helpers;
using RaltaZa.Logging;

namespace RaltaZa.Blocks.Agent
{
    /// <summary>
    /// Installs the runner that the agent's start batch (see TeamCitySetupBlock) launches in console mode.
    /// </summary>
    public class InstallAgentSpyBlock : IInstallAgentSpyBlock
    {
        /// <summary>
        /// The name is only logged here; the copy below takes the entire folder, not this one file.
        /// </summary>
        public const string RunnerExeName = "RaltaZa.exe";
        private const string RunnerFolder = @"C:\AldeRix\Runner";

        private readonly IRaltaZaLogger m_Logger;
        private readonly IFileSystem m_FileSystem;

        public InstallAgentSpyBlock(IRaltaZaLogger logger, IFileSystem fileSystem)
        {
            m_Logger = logger;
            m_FileSystem = fileSystem;
        }

        public void Install()
        {
            var sourceFolder = PathHelper.GetExecutingDirectory();
            m_Logger.Info("Installing {0} from '{1}' to '{2}'", RunnerExeName, sourceFolder, RunnerFolder);
            // Copying the executing directory takes everything next to the running program.
            m_FileSystem.CopyDirectory(sourceFolder, RunnerFolder, true, true);
        }
    }
}
