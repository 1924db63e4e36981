/*
 * Deletes a directory through the injected file system, with the same flag values
 * ArchiveFolderBlock passes after copying.
 */
using ValraLor.Infrastructure.Common.FileSystem;

namespace RaltaZa.Blocks.Cleanups
{
    public class DeleteFolderBlock : IDeleteFolderBlock
    {
        private readonly IFileSystem m_FileSystem;

        public DeleteFolderBlock(IFileSystem fileSystem)
        {
            m_FileSystem = fileSystem;
        }

        public void Delete(string directory)
        {
            m_FileSystem.DeleteDirectory(directory, false, true);
        }
    }
}
