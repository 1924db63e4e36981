/*
 * Copies the data-driven scenario folder under the solution root into the TestResults folder,
 * recursively and replacing any existing copy. It first clears the read-only flag on TestResults,
 * and logs both paths before copying.
 */
using System.IO;
using ValraLor.Infrastructure.Common.FileSystem;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Tests
{
    public class DeployDataDrivenTestsDbsBlock : IDeployDataDrivenTestsDbsBlock
    {
        private readonly IBuildInfo m_BuildInfo;
        private readonly IFileSystem m_FileSystem;
        private readonly IRaltaZaLogger m_Logger;
        
        public DeployDataDrivenTestsDbsBlock(IBuildInfo buildInfo, IFileSystem fileSystem, IRaltaZaLogger logger)
        {
            m_BuildInfo = buildInfo;
            m_FileSystem = fileSystem;
            m_Logger = logger;
        }

        public void Deploy()
        {
            var sourcePath = Path.Combine(m_BuildInfo.SolutionRoot, "Testing", "Scenarios", "DataDriven");
            var targetPath = Path.Combine(m_BuildInfo.SolutionRoot, "TestResults", "DataDriven");
            // Both paths come from the same solution root, so source and target always sit side by
            // side under it.
            m_Logger.Info("Source: {0}\nTarget {1}", sourcePath, targetPath);
            var folder = new DirectoryInfo(Path.Combine(m_BuildInfo.SolutionRoot, "TestResults"));
            // Only the ReadOnly bit is removed and the other attributes are kept; this touches the
            // TestResults folder itself, not the files inside it.
            folder.Attributes &= ~FileAttributes.ReadOnly;
            m_FileSystem.CopyDirectory(sourcePath, targetPath, overrideDirectoryIfExists: true, recursiveCopy: true);
        }
    }
}
