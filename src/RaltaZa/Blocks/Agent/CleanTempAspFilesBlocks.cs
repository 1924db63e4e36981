/*
 * Empties the 32-bit and 64-bit .NET 4 'Temporary ASP.NET Files\root' folders by deleting their
 * immediate subfolders. The public method passes both fixed roots to a private worker. The worker
 * first collects the subfolders of each root that exists, then deletes them one at a time. A
 * failure on one folder is logged and the loop carries on; one RaltaZaFailedException is thrown at
 * the end if any folder failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RaltaZa.Logging;
using RaltaZa.Runners;
using ValraLor.Infrastructure.Common.FileSystem;

namespace RaltaZa.Blocks.Agent
{
    public class CleanTempAspFilesBlocks : ICleanTempAspFilesBlocks
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IFileSystem m_FileSystem;
        
        public CleanTempAspFilesBlocks(IRaltaZaLogger logger, IFileSystem fileSystem)
        {
            m_Logger = logger;
            m_FileSystem = fileSystem;
        }

        public void CleanTempFiles()
        {
            CleanTempFiles(@"C:\Windows\Microsoft.NET\Framework\v4.0.30319\Temporary ASP.NET Files\root",
                            @"C:\Windows\Microsoft.NET\Framework64\v4.0.30319\Temporary ASP.NET Files\root");
        }

        private void CleanTempFiles(params string[] roots)
        {
            List<string> foldersForDelete = new List<string>();
            foreach (string root in roots)
            {
                // A root that does not exist is skipped without error. If neither exists, the
                // count is zero and the method returns quietly.
                if (m_FileSystem.DirectoryExists(root))
                    foldersForDelete.AddRange(m_FileSystem.GetDirectories(root, "*", false));
            }
            m_Logger.Info("Found {0} folders for delete ...", foldersForDelete.Count);

            bool error = false;

            for (int i = 0; i < foldersForDelete.Count; i++)
            {
                string folder = foldersForDelete[i];
                try
                {
                    // i is zero-based, so the last of 5 folders is logged as [4/5].
                    m_Logger.Info("Deleting '{0}' [{1}/{2}]", folder, i, foldersForDelete.Count);

                    // On attempts 0 and 1 an IOException is swallowed and the delete is retried at
                    // once. On attempt 2 the filter is false, so the IOException reaches the outer
                    // catch. Other exception types escape on the first attempt.
                    for (int try_i = 0; try_i < 3; try_i++) {
                        try
                        {
                            m_FileSystem.DeleteDirectory(folder, false, true);
                            break;
                        }
                        catch (IOException) when (try_i < 2) { }
                    }
                }
                catch (Exception ex)
                {
                    error = true;
                    m_Logger.ErrorFormat(ex.ToString());
                }
            }

            if (error)
                throw new RaltaZaFailedException("Error Deleting ASP.NET Temporary Folders");
        }
    }
}
