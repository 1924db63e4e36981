/*
 * Moves a folder under an archive root by copying it to root/name and then deleting the source,
 * reporting the outcome as a bool instead of throwing.
 */
using System;
using System.IO;
using RaltaZa.Logging;
using ValraLor.Infrastructure.Common.FileSystem;

namespace RaltaZa.Blocks.Agent
{
    /// <summary>
    /// Moves a folder into an archive root (as a folder of the same name under it).
    /// </summary>
    public class ArchiveFolderBlock : IArchiveFolderBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IFileSystem m_FileSystem;

        public ArchiveFolderBlock(IRaltaZaLogger logger, IFileSystem fileSystem)
        {
            m_Logger = logger;
            m_FileSystem = fileSystem;
        }

        public bool Archive(string sourceFolder, string targetRootFolder)
        {
            // TrimEnd drops a trailing separator so GetFileName yields the last folder name:
            // C:\Work\Build42\ with root D:\Archive gives D:\Archive\Build42, where GetFileName
            // alone would return an empty string. This line is outside the try, so its exceptions
            // reach the caller.
            var target = m_FileSystem.Combine(targetRootFolder, Path.GetFileName(sourceFolder.TrimEnd('\\', '/')));
            try
            {
                m_Logger.Info("Archiving {0} to {1}", sourceFolder, target);
                m_FileSystem.CopyDirectory(sourceFolder, target, true, true);
                // The delete runs only after the copy has returned, so a failed copy leaves the
                // source where it was.
                m_FileSystem.DeleteDirectory(sourceFolder, false, true);
                return true;
            }
            catch (Exception e)
            {
                // Any exception from logging, copying or deleting becomes a logged error and a
                // false result.
                m_Logger.Error("Error archiving " + sourceFolder, e);
                return false;
            }
        }
    }
}
