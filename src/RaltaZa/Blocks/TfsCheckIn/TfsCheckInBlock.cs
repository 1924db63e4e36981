/*
 * Copies a new folder tree over a source-controlled folder and checks in the differences through
 * the workspace that maps it. Files are matched by their path relative to each root. Files found
 * only in the new tree are copied and pended as adds, files in both are overwritten and pended as
 * edits, and old files left unmatched are pended as deletes. Check-ins run as separate calls in
 * this order: adds, then deletes, then edits. If any step throws, the changes pended so far are
 * undone and the exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.TeamFoundation.VersionControl.Client;
using ValraLor.Infrastructure.Common.Helpers;
using RaltaZa.Helpers;
using RaltaZa.Helpers.TeamFoundation;

namespace RaltaZa.Blocks.TfsCheckIn
{
    public class TfsCheckInBlock : ITfsCheckInBlock
    {
        private readonly ITeamFoundationWrapper m_TeamFoundationWrapper;
        private readonly ITeamFoundationWorkspaceRetriever m_TeamFoundationWorkspaceRetriever;

        public TfsCheckInBlock(ITeamFoundationWrapper teamFoundationWrapper, ITeamFoundationWorkspaceRetriever teamFoundationWorkspaceRetriever)
        {
            m_TeamFoundationWrapper = teamFoundationWrapper;
            m_TeamFoundationWorkspaceRetriever = teamFoundationWorkspaceRetriever;
        }

        /// <summary>
        /// The relative path comes from removing newPath from the file path. For example, newPath
        /// C:\new and file C:\new\a\b.txt give \a\b.txt, so the destination becomes C:\old\a\b.txt.
        /// </summary>
        public void CheckFilesForChange(string newPath, string oldPath)
        {
            string[] filesInNewPath = Directory.GetFiles(newPath, "*.*", SearchOption.AllDirectories);
            var filesInOldPath = new HashSet<string>(Directory.GetFiles(oldPath, "*.*", SearchOption.AllDirectories));

            Workspace workspace;
            // When the old tree is empty, there is no file to look up the workspace from, so
            // oldPath is used and every new file goes into one add check-in.
            if (!filesInOldPath.Any())
            {
                // first version means only add
                workspace = m_TeamFoundationWorkspaceRetriever.GetWorkspace(oldPath);
                var firstFiles = new HashSet<string>();
                foreach (string sourceFile in filesInNewPath)
                    AddForPend(firstFiles, workspace, new FileInfo(oldPath + sourceFile.Replace(newPath, "")), sourceFile);
                m_TeamFoundationWrapper.Checkin(firstFiles.ToArray(), "First time add");
                return;
            }

            // The workspace is found through any existing old file, because all of them live under
            // the same mapped root.
            workspace = m_TeamFoundationWorkspaceRetriever.GetWorkspace(filesInOldPath.First());

            var filesToAdd = new HashSet<string>();
            var filesToEdit = new HashSet<string>();

            try
            {
                foreach (string sourceFile in filesInNewPath)
                {
                    string releativeFilePathInNewVersion = sourceFile.Replace(newPath, "");
                    var destFile = new FileInfo(oldPath + releativeFilePathInNewVersion);
                    // Matched old files are removed from the set as the loop runs, so the set can
                    // become empty partway through; every remaining new file is then a plain add.
                    if (!filesInOldPath.Any())
                    {
                        AddForPend(filesToAdd, workspace, destFile, sourceFile);
                    }
                    else
                    {
                        // Linear scan for an old file with the same relative path. If the last
                        // element is reached without a match, the new file is added. For example,
                        // with old {a, b} and new file c, i=0 misses, then i=1 misses and equals
                        // Count-1, so c is added.
                        for (int i = 0; i < filesInOldPath.Count(); i++)
                        {
                            var fileInOldVersion = filesInOldPath.ElementAt(i);
                            if (fileInOldVersion.Replace(oldPath, "") == releativeFilePathInNewVersion)
                            {
                                EditForPend(filesToEdit, workspace, destFile, sourceFile);
                                // Removing the match stops an old file from being paired twice,
                                // and it leaves behind only the files deleted in the new version.
                                filesInOldPath.Remove(filesInOldPath.ElementAt(i));
                                break;
                            }
                            if (filesInOldPath.Count() - 1 == i)
                                AddForPend(filesToAdd, workspace, destFile, sourceFile);
                        }
                    }
                }

                if (filesToAdd.Any())
                    m_TeamFoundationWrapper.Checkin(filesToAdd.ToArray(), "Added new files");

                // Deletes must be pended on the workspace before their check-in, unlike adds and
                // edits, which the helpers pend as they go.
                if (filesInOldPath.Any())       //removed from last version
                {
                    workspace.PendDelete(filesInOldPath.ToArray());
                    m_TeamFoundationWrapper.Checkin(filesInOldPath.ToArray(), "Files were removed from the last version");
                }

                if (filesToEdit.Any())
                    m_TeamFoundationWrapper.Checkin(filesToEdit.ToArray(), "Changed files");
            }
            catch (Exception)
            {
                if (filesToAdd.Any())
                    workspace.Undo(filesToAdd.ToArray());

                if (filesToEdit.Any())
                    workspace.Undo(filesToEdit.ToArray());

                if (filesInOldPath.Any())
                    workspace.Undo(filesInOldPath.ToArray());

                throw;
            }
        }

        /// <summary>
        /// Extensions are stored lowercase with their leading dot, to match what Path.GetExtension
        /// returns after IsImage lowercases it.
        /// </summary>
        private static readonly List<string> ImageTypesList = new List<string>
                                                          {
                                                              ".jpg",
                                                              ".png",
                                                              ".gif",
                                                              ".jpeg"
                                                          };

        /// <summary>
        /// Creates the target directory and copies the file without overwrite, so an existing
        /// destination makes File.Copy throw. The full path is then recorded for check-in and
        /// pended as an add.
        /// </summary>
        private static void AddForPend(HashSet<string> toAdd, Workspace workspace, FileInfo destFile, string sourceFile)
        {
            if (destFile == null)
                return;
            if (destFile.DirectoryName != null)
            {
                Directory.CreateDirectory(destFile.DirectoryName);
            }
            File.Copy(sourceFile, destFile.FullName);
            toAdd.Add(destFile.FullName);
            workspace.PendAdd(destFile.FullName);
        }

        /// <summary>
        /// Pends the edit before writing. A file that is still read-only afterwards is treated as a
        /// failed checkout, and the error includes PendEdit's return value. Non-images have their
        /// content rewritten in place, while images are copied over with overwrite after their
        /// directory is ensured.
        /// </summary>
        private static void EditForPend(HashSet<string> toEdit, Workspace workspace, FileInfo destFile, string sourceFile)
        {
            int pendEditResult = workspace.PendEdit(destFile.FullName);

            if (PathHelper.HasFileAttribute(destFile.FullName, FileAttributes.ReadOnly))
                throw new Exception(String.Format("File '{0}' is ReadOnly, PendEdit returned: {1}", destFile.FullName, pendEditResult));

            if (!IsImage(destFile.FullName))
                File.WriteAllBytes(destFile.FullName, File.ReadAllBytes(sourceFile));
            else
            {
                if (destFile.DirectoryName != null)
                    Directory.CreateDirectory(destFile.DirectoryName);

                File.Copy(sourceFile, destFile.FullName, true);
            }

            toEdit.Add(destFile.FullName);
        }

        /// <summary>
        /// Case-insensitive check: photo.JPG gives ".jpg" and returns true, while a file with no
        /// extension returns false.
        /// </summary>
        private static bool IsImage(string destFile)
        {
            var fileType = Path.GetExtension(destFile);

            if (string.IsNullOrEmpty(fileType))
                return false;

            return ImageTypesList.Contains(fileType.ToLower());
        }
    }
}
