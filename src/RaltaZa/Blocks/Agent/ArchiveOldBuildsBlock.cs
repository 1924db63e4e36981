/*
 * Moves build folders that have gone a week without a write into a year-month subfolder of an
 * archive root. Archive first creates that dated target, then GetOldFolders picks the subfolders
 * of the source whose last write is more than seven days old. Each folder is then handed to the
 * archive-folder block in turn. A failed folder does not stop the loop; failures are collected and
 * reported as one exception at the end.
 */
using System;
using System.Collections.Generic;
using ValraLor.Infrastructure.Common.FileSystem;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Agent
{
    public class ArchiveOldBuildsBlock : IArchiveOldBuildsBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IArchiveFolderBlock m_ArchiveFolderBlock;
        private readonly IFileSystem m_FileSystem;

        public ArchiveOldBuildsBlock(IRaltaZaLogger logger, IArchiveFolderBlock archiveFolderBlock, IFileSystem fileSystem)
        {
            m_Logger = logger;
            m_ArchiveFolderBlock = archiveFolderBlock;
            m_FileSystem = fileSystem;
        }

        public void Archive(string sourceRoot, string targetRoot)
        {
            // The target becomes a per-month folder, named by the "yyyy-MM" format, so each
            // month's archive lands beside the earlier ones under the same root.
            targetRoot = m_FileSystem.Combine(targetRoot, DateTime.Now.ToString("yyyy-MM"));
            m_Logger.Info("Creating archive target directory root: {0}", targetRoot);
            m_FileSystem.CreateDirectory(targetRoot);

            var dirs = GetOldFolders(sourceRoot);
            m_Logger.Info("Found {0} old folders", dirs.Length);
            var hasErrors = false;
            for (var i = 0; i < dirs.Length; i++)
            {
                string src = dirs[i];
                // The folder block reports failure by returning false rather than throwing, so the
                // loop keeps going and remembers the error.
                if (!m_ArchiveFolderBlock.Archive(src, targetRoot)) hasErrors = true;
                m_Logger.Info("Progress: {0}/{1}", i + 1, dirs.Length);
            }
            // Thrown only after every folder has been tried, so one bad folder still lets the rest
            // be archived.
            if (hasErrors) throw new RaltaZaFailedException("Error archiving old builds");
        }

        private string[] GetOldFolders(string rootFolder)
        {
            var dirsToDelete = new List<string>();
            foreach (var d in m_FileSystem.GetDirectories(rootFolder, "*", false))
            {
                // A folder is old when its last write time is more than 7 days before now; a
                // folder written exactly 7 days ago is kept.
                var isOld = (DateTime.Now - m_FileSystem.GetDirectoryInfo(d).LastWriteTime) > TimeSpan.FromDays(7);
                if (isOld) dirsToDelete.Add(d);
            }
            return dirsToDelete.ToArray();
        }
    }
}
