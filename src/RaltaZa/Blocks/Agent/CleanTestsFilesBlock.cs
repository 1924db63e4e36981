/*
 * Deletes dated test-output folders that are more than seven days old anywhere beneath a given
 * root. A recursive walk treats a folder named year_month_day as a leaf and marks it if it is old;
 * any other folder is searched. A second pass deletes the marked folders, logging each failure
 * without stopping. It throws RaltaZaFailedException once at the end if any deletion failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RaltaZa.Logging;
using ValraLor.Infrastructure.Common.FileSystem;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Agent
{
    public class CleanTestsFilesBlock : ICleanTestsFilesBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IFileSystem m_FileSystem;

        public CleanTestsFilesBlock(IRaltaZaLogger logger, IFileSystem fileSystem)
        {
            m_Logger = logger;
            m_FileSystem = fileSystem;
        }

        /// <summary>
        /// Accepts only a name that splits on '_' into exactly three integers that form a valid
        /// calendar date. A name with two or four parts is rejected before parsing. A month of 13
        /// makes the DateTime constructor throw, and the name falls through to false.
        /// </summary>
        private static bool IsDateFolder(string folder, out DateTime folderDate)
        {
            string[] nameParts = Path.GetFileName(folder).Split('_');
            if (nameParts.Length == 3)
            {
                int year, month, day;
                if (int.TryParse(nameParts[0], out year) && int.TryParse(nameParts[1], out month) && int.TryParse(nameParts[2], out day))
                {
                    try
                    {
                        folderDate = new DateTime(year, month, day);
                        return true;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // three numbers that make no date: an ordinary folder
                    }
                }
            }

            // MinValue only fills the out parameter; callers must check the return value before
            // using the date.
            folderDate = DateTime.MinValue;
            return false;
        }

        public void DeleteOldFiles(string testFilesRoot)
        {
            List<string> foldersForDelete = new List<string>();
            FindOldFolders(testFilesRoot, foldersForDelete);

            DeleteFolders(foldersForDelete);
        }

        private void FindOldFolders(string folder, List<string> oldFolders)
        {
            foreach (string childFolder in m_FileSystem.GetDirectories(folder, "*", false))
            {
                DateTime date;
                if (IsDateFolder(childFolder, out date))
                {
                    // The age is measured from midnight of the folder's date in local time. A
                    // folder is marked once more than seven whole days have passed since that
                    // midnight; at exactly seven days it is kept.
                    if (DateTime.Now - date > TimeSpan.FromDays(7))
                        oldFolders.Add(childFolder);
                }
                else
                {
                    // Only folders without a date name are searched. A dated folder is never
                    // entered, whether old or recent, so dated folders nested inside it are not
                    // found.
                    FindOldFolders(childFolder, oldFolders);
                }
            }
        }

        private void DeleteFolders(List<string> foldersForDelete)
        {
            bool error = false;

            for (int i = 0; i < foldersForDelete.Count; i++)
            {
                string folder = foldersForDelete[i];
                try
                {
                    m_Logger.Info("Deleting '{0}' [{1}/{2}]", folder, i, foldersForDelete.Count);
                    // Each folder gets a single delete attempt, with no retry.
                    m_FileSystem.DeleteDirectory(folder, false, false);
                }
                catch (Exception ex)
                {
                    error = true;
                    m_Logger.ErrorFormat(ex.ToString());
                }
            }

            if (error)
                throw new RaltaZaFailedException("Error Deleting Tests Files");
        }
    }
}
