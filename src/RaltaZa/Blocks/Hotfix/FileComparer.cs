/*
 * Answers whether two files have identical content by passing both paths to the injected file
 * system's comparison in content mode, which does all the work.
 */
using ValraLor.Infrastructure.Common.FileSystem;

namespace RaltaZa.Blocks.Hotfix
{
    public class FileComparer : IFileComparer
    {
        private readonly IFileSystem m_FileSystem;

        public FileComparer(IFileSystem fileSystem)
        {
            m_FileSystem = fileSystem;
        }

        public bool CompareFiles(string currentFilePath, string originalFilePath)
        {
            return m_FileSystem.CompareFiles(currentFilePath, originalFilePath, FileSystemCompareMode.CompareContent);
        }
    }
}
