/*
 * Prepares a test-results folder by creating it when it is absent, or otherwise emptying it in
 * place while leaving the folder itself.
 */
using System;
using System.IO.Abstractions;
using MoreLinq;
using RaltaZa.Logging;

namespace RaltaZa.Blocks.Tests
{
    public class ResultsDirectoryPreparer : IResultsDirectoryPreparer
    {
        private readonly IFileSystem m_FileSystem;
        private readonly IRaltaZaLogger m_RaltaZaLogger;

        public ResultsDirectoryPreparer(IFileSystem fileSystem, IRaltaZaLogger raltaZaLogger)
        {
            m_FileSystem = fileSystem;
            m_RaltaZaLogger = raltaZaLogger;
        }

        /// <summary>
        /// Creates directory in case it doesn't exist, and deletes all the content it it does
        /// </summary>
        public void PrepareResultsDirectory(string path)
        {
            if (!m_FileSystem.Directory.Exists(path))
            {
                // A newly created folder is already empty, so no clean-up is done on this path.
                m_FileSystem.Directory.CreateDirectory(path);
            }
            else
            {
                // Files are deleted first with no error handling, so one file that cannot be
                // deleted throws and leaves the subfolders untouched.
                var directoryInfo = m_FileSystem.DirectoryInfo.FromDirectoryName(path);
                // Delete all files
                directoryInfo.GetFiles().ForEach(f => f.Delete());

                // Delete all directories
                directoryInfo.GetDirectories().ForEach(d =>
                                                           {
                                                               try
                                                               {
                                                                   // Each subfolder is deleted recursively. A failure
                                                                   // is logged as a warning and skipped, so one locked
                                                                   // folder does not stop the rest from being cleared.
                                                                   d.Delete(true);
                                                               }
                                                               catch (Exception e)
                                                               {
                                                                   m_RaltaZaLogger.Warn("Could not delete directory {0} with the following error {1}", d.FullName, e);
                                                               }
                                                           });
            }
        }
    }
}
