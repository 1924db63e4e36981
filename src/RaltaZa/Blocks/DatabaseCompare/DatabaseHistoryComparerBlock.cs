/*
 * For each of three fixed .mdf files in a history folder, finds the version-control changesets
 * that are not yet recorded in a changes folder. For each such changeset, it downloads the
 * .mdf/.ldf pair at that changeset and at the number just below it, and attaches both copies to
 * the local SQL Server under time-stamped names. It compares them through IDatabaseComparer,
 * writes the result to a text file, and adds and checks in that file. Each change file name begins
 * with its changeset id, and that prefix is how later runs skip changesets already done.
 * Downloaded files and attached databases are removed in finally blocks, and errors during that
 * cleanup are ignored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.TeamFoundation.VersionControl.Client;
using ValraLor.Infrastructure.Common.FileSystem;
using RaltaZa.Helpers;
using RaltaZa.Helpers.Sql;
using RaltaZa.Helpers.TeamFoundation;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.DatabaseCompare
{
    public class DatabaseHistoryComparerBlock : IDatabaseHistoryComparerBlock
    {
        private readonly IDatabaseComparer m_DatabaseComparer;
        private readonly ITeamFoundationWrapper m_TeamFoundationWrapper;
        private readonly IFileSystem m_FileSystem;
        private readonly IRaltaZaLogger m_Logger;
        private readonly ISqlCommandManager m_SqlCommandManager;
        private readonly ISqlDbManager m_SqlDbManager;
        private readonly IBuildEmailSender m_EmailSender;

        public DatabaseHistoryComparerBlock(IDatabaseComparer databaseComparer, ITeamFoundationWrapper teamFoundationWrapper, IFileSystem fileSystem, IRaltaZaLogger logger, ISqlCommandManager sqlCommandManager, ISqlDbManager sqlDbManager, IBuildEmailSender emailSender)
        {
            m_DatabaseComparer = databaseComparer;
            m_TeamFoundationWrapper = teamFoundationWrapper;
            m_FileSystem = fileSystem;
            m_Logger = logger;
            m_SqlCommandManager = sqlCommandManager;
            m_SqlDbManager = sqlDbManager;
            m_EmailSender = emailSender;
        }

        public void Compare(string historyFolder, string changesFolder, bool sendEmail)
        {
            // The three databases are processed one after another. Nothing here catches
            // exceptions, so a failure in one stops the ones after it.
            var filesToCompare = new[] { Path.Combine(historyFolder, "Torlato.mdf"), Path.Combine(historyFolder, "Results.mdf"), Path.Combine(historyFolder, "Insight.mdf") };

            foreach (string mdf in filesToCompare)
            {
                CompareMdfHistory(mdf, changesFolder, sendEmail);
            }
        }

        private void CompareMdfHistory(string mdfFile, string changesFolder, bool sendEmail)
        {
            string mdfName = Path.GetFileNameWithoutExtension(mdfFile);


            // These are the ids parsed from change files written by earlier runs. Only changesets
            // not in this set are compared below.
            HashSet<int> existingChangeSetsIds = ReadChangeSetsIds(changesFolder, mdfName);

            Changeset[] changeSets = m_TeamFoundationWrapper.QueryHistory(mdfFile);

            var changesToTest = changeSets.Where(x => !existingChangeSetsIds.Contains(x.ChangesetId));

            List<string> changedFiles = new List<string>();
            List<string> commiters = new List<string>();

            bool foundChangeSet = false;

            int i = 0;
            foreach (var changeset in changesToTest)
            {
                // The oldest changeset in the history has no earlier version to compare with.
                // Example: history ids {100, 140, 175} with 140 already recorded gives
                // changesToTest {100, 175}; 100 is skipped and 175 is compared.
                if (changeset.ChangesetId == changeSets.Min(x => x.ChangesetId))
                    // Skip first change set
                    continue;

                foundChangeSet = true;
                // The total counts every changeset not yet recorded, including the skipped oldest
                // one. In the example above, 175 is logged as [1/2].
                m_Logger.Info("{0} - Comparing changes for changeset {1} [{2}/{3}]", Path.GetFileName(mdfFile),
                    changeset.ChangesetId, ++i, changesToTest.Count());

                var changes = CompareMdfWithPreviousChangeset(mdfFile, changeset.ChangesetId);

                WriteDbChanges(mdfName, changes, changeset, changesFolder, changedFiles, commiters);
            }

            if (!foundChangeSet)
            {
                m_Logger.Info("No changes were detected.");
            }

            // An email goes out only when at least one changeset was written in this call. That
            // also means both lists passed on are non-empty.
            if (sendEmail && foundChangeSet)
            {
                SendEmail(changedFiles, commiters);
            }
        }

        /// <summary>
        /// Joins the change files and the committers into semicolon-separated strings and sends one
        /// HTML email. A committer with several changesets appears in the recipient string once per
        /// changeset.
        /// </summary>
        private void SendEmail(List<string> changedFiles, List<string> commiters)
        {
            string fileToAttach = string.Empty;
            string reciepients = string.Empty;

            foreach (string file in changedFiles)
            {
                fileToAttach += file + ";";
            }

            fileToAttach = fileToAttach.TrimEnd(';');

            foreach (string commiter in commiters)
            {
                reciepients += commiter + "@valralor.com;";
            }

            reciepients = reciepients.TrimEnd(';');

            m_Logger.Info("Sending email to: {0}. Attachments: {1}", reciepients, fileToAttach);

            m_EmailSender.SendEmail("Tests Database Changed",
                "<html><body>See attachments.<br/><br/>.Please edit these files (in TFS) and describe your changes at the top of the file.</body></html>",
                reciepients,
                true,
                fileToAttach);
        }

        /// <summary>
        /// Writes one text file per changeset. Each change appears as a "-- title" line, then its
        /// body when there is one, then a blank line. When there are no changes the file says "No
        /// Changes", so the changeset is still recorded and is not compared again on a later run.
        /// </summary>
        private void WriteDbChanges(string mdfName, DatabaseChangeDescription[] dbChanges, Changeset changeset, string changesFolder, List<string> changedFiles, List<string> commiters)
        {
            StringBuilder contents = new StringBuilder();

            if (dbChanges != null && dbChanges.Any())
            {
                foreach (var dbChange in dbChanges)
                {
                    contents.AppendLine("-- " + dbChange.Title);

                    if (!string.IsNullOrEmpty(dbChange.Changes))
                        contents.AppendLine(dbChange.Changes);

                    contents.AppendLine();
                }
            }
            else
            {
                contents.AppendLine("No Changes");
            }

            // Takes the part after the last backslash, so "DOMAIN\name" becomes "name". A
            // committer with no backslash is used whole.
            string user = changeset.Committer.Split('\\').Last();

            string date = changeset.CreationDate.ToString("yy_MM_dd");

            // The name has the form "175_Results_yy_MM_dd_name.txt". Its leading id is what
            // ReadChangeSetsIds parses on later runs.
            string changeFile = Path.Combine(changesFolder, $"{changeset.ChangesetId}_{mdfName}_{date}_{user}.txt");

            m_FileSystem.WriteAllText(changeFile, contents.ToString(), append: false);

            // Every change file is added and checked in on its own, straight after it is written.
            m_TeamFoundationWrapper.AddFile(changeFile);
            m_TeamFoundationWrapper.Checkin(new[] { changeFile }, "Database changes");

            // Both lists collect entries across all changesets of the current .mdf for the email
            // sent at the end.
            changedFiles.Add(changeFile);
            commiters.Add(user);
        }

        /// <summary>
        /// The .mdf and its .ldf of the same name must both exist beside each other in the history
        /// folder. If either is missing, this throws before anything is downloaded.
        /// </summary>
        private DatabaseChangeDescription[] CompareMdfWithPreviousChangeset(string mdfFile, int changeset)
        {
            if (!m_FileSystem.FileExists(mdfFile))
                throw new RaltaZaFailedException("File not found: " + mdfFile);

            string ldfFile = Path.Combine(Path.GetDirectoryName(mdfFile), Path.GetFileNameWithoutExtension(mdfFile) + ".ldf");

            if (!m_FileSystem.FileExists(ldfFile))
                throw new RaltaZaFailedException("File not found: " + ldfFile);

            // The earlier version is requested by the number just below this changeset, not by the
            // id of the previous entry in the file's history.
            int previousChangeSet = changeset - 1;

            string databasesFilesFolder = GetDatabasesFilesFolder();

            // Each name is stamped with the current time, so repeated runs do not reuse file
            // names. The new and old copies differ by the changeset number they embed.
            string newMdf = Path.Combine(databasesFilesFolder, GetUniqueDatabaseName(changeset.ToString()) + ".mdf");
            string newLdf = Path.Combine(databasesFilesFolder, GetUniqueDatabaseName(changeset.ToString()) + ".ldf");

            string oldMdf = Path.Combine(databasesFilesFolder, GetUniqueDatabaseName(previousChangeSet.ToString()) + ".mdf");
            string oldLdf = Path.Combine(databasesFilesFolder, GetUniqueDatabaseName(previousChangeSet.ToString()) + ".ldf");

            m_TeamFoundationWrapper.DownloadFile(mdfFile, changeset, newMdf);
            m_TeamFoundationWrapper.DownloadFile(ldfFile, changeset, newLdf);

            m_TeamFoundationWrapper.DownloadFile(mdfFile, previousChangeSet, oldMdf);
            m_TeamFoundationWrapper.DownloadFile(ldfFile, previousChangeSet, oldLdf);

            // A failed comparison is logged with both changeset numbers and rethrown. The four
            // downloaded files are deleted in either case.
            try
            {
                return CompareTwoDatabases(Path.GetFileNameWithoutExtension(mdfFile), newMdf, newLdf, oldMdf, oldLdf);
            }
            catch
            {
                m_Logger.ErrorFormat("Error comparing changeset {0} with previous changeset {1}", changeset, previousChangeSet);
                throw;
            }
            finally
            {
                try
                {
                    m_FileSystem.DeleteFile(newMdf, false);
                    m_FileSystem.DeleteFile(oldMdf, false);

                    m_FileSystem.DeleteFile(newLdf, false);
                    m_FileSystem.DeleteFile(oldLdf, false);
                }
                catch
                {
                    // Ignore on failure
                }
            }
        }

        /// <summary>
        /// Attaches both copies under one time-stamped base name with _New and _Old suffixes, for
        /// example "Tests_yy_MM_dd_3605_Results_New". The finally block detaches them again
        /// whatever happens.
        /// </summary>
        private DatabaseChangeDescription[] CompareTwoDatabases(string dbName, string newMdf, string newLdf, string oldMdf, string oldLdf)
        {
            dbName = GetUniqueDatabaseName(dbName);

            string newDatabase = dbName + "_New";
            string oldDatabase = dbName + "_Old";

            // Attach new
            m_SqlDbManager.AttachDb(newDatabase, newMdf, newLdf);

            try
            {
                // Attach old
                m_SqlDbManager.AttachDb(oldDatabase, oldMdf, oldLdf);

                // "." is the local server. The comparer takes the old database first and the new
                // one second.
                return m_DatabaseComparer.Compare(".", oldDatabase, newDatabase);
            }
            finally
            {
                try
                {
                    m_SqlDbManager.DetachDb(newDatabase);
                    m_SqlDbManager.DetachDb(oldDatabase);
                }
                catch
                {
                    // Ignore on failure
                }
            }
        }

        /// <summary>
        /// Example: at 01:00:05 the seconds since midnight are 3605, which gives
        /// "Tests_yy_MM_dd_3605_Results". Calls made within the same second return the same name.
        /// </summary>
        private static string GetUniqueDatabaseName(string dbName)
        {
            DateTime dateTime = DateTime.Now;
            int secondsFromDayStart = Convert.ToInt32((dateTime - dateTime.Date).TotalSeconds);

            return $"Tests_{dateTime.ToString("yy_MM_dd")}_{secondsFromDayStart}_{dbName}";
        }

        /// <summary>
        /// Returns the directory of the master database's primary data file. Downloaded database
        /// files are placed there, in the server's own data folder.
        /// </summary>
        private string GetDatabasesFilesFolder()
        {
            using (var sqlConnection = SqlConnectionManager.OpenConnection(".", "master"))
            {
                IDbCommand cmd = m_SqlCommandManager.Create("SELECT physical_name FROM master.sys.master_files WHERE name = 'master' AND file_id = 1", sqlConnection);
                string masterMdf = (string)cmd.ExecuteScalar();
                return Path.GetDirectoryName(masterMdf);
            }
        }

        private HashSet<int> ReadChangeSetsIds(string changesFolder, string mdfName)
        {
            HashSet<int> changeSetsIds = new HashSet<int>();

            // The pattern "*Results*" can match other files too. Any file whose name does not
            // start with an integer before its first underscore is skipped.
            IEnumerable<string> changeFiles = m_FileSystem.GetFiles(changesFolder, "*" + mdfName + "*");

            foreach (string changefile in changeFiles)
            {
                string file = Path.GetFileName(changefile);

                if (file == null)
                    continue;

                string[] parts = file.Split('_');

                int changeSetId;

                if (int.TryParse(parts[0], out changeSetId))
                {
                    changeSetsIds.Add(changeSetId);
                }
            }

            return changeSetsIds;
        }
    }
}
