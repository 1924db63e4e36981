/*
 * Runs the pack.bat script in the given working directory. It first makes that directory the
 * current directory through the file system abstraction.
 */
using System.IO.Abstractions;
using RaltaZa.Helpers;

namespace RaltaZa.Blocks.AlveZo
{
    public class AlveZoBlock : IAlveZoBlock
    {
        private readonly IFileSystem m_FileSystem;
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;

        public AlveZoBlock(IFileSystem fileSystem, IProcessRunnerHelper processRunnerHelper)
        {
            m_FileSystem = fileSystem;
            m_ProcessRunnerHelper = processRunnerHelper;

        }

        public void Pack(string workingDirectory)
        {
            // The directory is set as current before the script starts and is also passed to the
            // runner as its working directory.
            m_FileSystem.Directory.SetCurrentDirectory(workingDirectory);
            m_ProcessRunnerHelper.Run("pack.bat", "", workingDirectory, 0, true, true);
        }
    }
}
