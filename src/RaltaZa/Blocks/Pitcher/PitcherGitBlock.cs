/*
 * Holds the logger, process runner and file system used to run git in a pitcher folder. It adds an
 * overload that discards the command output and returns only the exit code.
 */
using RaltaZa.Helpers;
using RaltaZa.Logging;
using System.IO.Abstractions;


namespace RaltaZa.Blocks.Pitcher
{
    public partial class PitcherGitBlock : IPitcherGitBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;
        private readonly IFileSystem m_FileSystem;

        public PitcherGitBlock(IRaltaZaLogger logger, IProcessRunnerHelper processRunnerHelper, IFileSystem fileSystem)
        {
            m_Logger = logger;
            m_ProcessRunnerHelper = processRunnerHelper;
            m_FileSystem = fileSystem;
        }

        /// <summary>
        /// Delegates to the overload that also returns output through an out parameter.
        /// </summary>
        public int RunGit(string arguments, string workingDirectory)
        {
            string output;
            return RunGit(arguments, workingDirectory, out output);
        }
    }
}
