using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using RaltaZa.Runners;
using RaltaZa.Runners.DatabaseComparer;
using RaltaZa.Runners.PvReport;
using ValraLor.Infrastructure.Common.CopyFiles;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class TfsSqlRunnerTests : IDisposable
    {
        private readonly TempFolder m_TfsState = new TempFolder();
        /// <summary>
        /// Holds the named databases that CreateDatabase fills and Read queries; its DataFolder has
        /// the database files copied into version history below.
        /// </summary>
        private readonly SqlServerStandIn m_Sql = new SqlServerStandIn();

        public TfsSqlRunnerTests()
        {
            // Environment variables are process-wide, so Dispose must clear this before another
            // test class sets its own root.
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", m_TfsState.Path);
        }

        public void Dispose()
        {
            // Cleared before the folder is deleted so nothing later in the process sees a root
            // that no longer exists.
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", null);
            m_Sql.Dispose();
            m_TfsState.Dispose();
        }

        [Fact]
        public void PvReport_WritesTheWorkItemsOfTheStoredQueryIntoTheTable()
        {
            // Priority is set to the id and the created day is built from the id, so each expected
            // row repeats the id in the id, priority and day columns.
            WriteBugs("<Field name=\"Assigned To\">Ann</Field>", 1, 2);

            RunManager.GetRunner(new PvReportArgs { SolutionRoot = m_TfsState.Path, BuildFlavor = BuildFlavor.Debug, TfsQuery = "Bugs", DbTable = "AllBugsLife" }, typeof(PvReportRunner)).Execute();

            // Each expected string is id, priority, assignee, team, state and date, in the column
            // order of the query and joined by single spaces as Read builds them.
            Assert.Equal(new[] { "1 1 Ann Red Active 2026-12-01", "2 2 Ann Red Active 2026-12-02" },
                Read("PvReportingDB", "SELECT Id, Priority, AssignedTo, Team, State, CreateDate FROM AllBugsLife ORDER BY Id"));
        }

        [Fact]
        public void PvReport_WritesAWorkItemAssignedToNoOneWithoutAssignee()
        {
            // An empty assignee string leaves the Assigned To field out of the work item.
            WriteBugs("", 3);

            RunManager.GetRunner(new PvReportArgs { SolutionRoot = m_TfsState.Path, BuildFlavor = BuildFlavor.Debug, TfsQuery = "Bugs", DbTable = "AllBugsLife" }, typeof(PvReportRunner)).Execute();

            // The double space is the empty AssignedTo column; a database null reads back through
            // DBNull.ToString as an empty string, so either null or empty text passes.
            Assert.Equal(new[] { "3 3  Red Active 2026-12-03" }, Read("PvReportingDB", "SELECT Id, Priority, AssignedTo, Team, State, CreateDate FROM AllBugsLife ORDER BY Id"));
        }

        [Fact]
        public void DatabaseComparer_WritesAndChecksInTheChangesOfTheNewChangeset()
        {
            // The two versions differ by one changed user name and one added table, which account
            // for the three change lines expected at the end.
            CreateDatabase("V10", "INSERT INTO Users VALUES (1, 'Ann'), (2, 'Bob')");
            CreateDatabase("V11", "INSERT INTO Users VALUES (1, 'Ann'), (2, 'Rob'); CREATE TABLE Settings (Name NVARCHAR(50) PRIMARY KEY)");
            // Closes pooled connections so the database files are not held open when they are
            // copied below.
            SqlConnection.ClearAllPools();
            foreach (var version in new[] { "10", "11" })
            {
                // For changesets 10 and 11, the matching database file becomes Torlato.mdf under
                // P/History, with a placeholder log file beside it.
                Directory.CreateDirectory(Path.Combine(m_TfsState.Path, "vc-history", version, "P", "History"));
                File.Copy(Path.Combine(m_Sql.DataFolder, "V" + version + ".sqlite"), Path.Combine(m_TfsState.Path, "vc-history", version, "P", "History", "Torlato.mdf"));
                m_TfsState.Write("vc-history/" + version + "/P/History/Torlato.ldf", "log");
            }
            // The workspace History folder starts with empty files, so any compared content has to
            // come from version history.
            m_TfsState.Write("ws/History/Torlato.mdf", "");
            m_TfsState.Write("ws/History/Torlato.ldf", "");
            Directory.CreateDirectory(Path.Combine(m_TfsState.Path, "ws", "Changes"));
            // Maps server path $/P onto the local ws folder, which contains both HistoryFolder and
            // ChangesFolder given in args.
            m_TfsState.Write("workspaces.xml", "<Workspaces><Workspace name=\"db\"><Mapping serverItem=\"$/P\" localItem=\"" + Path.Combine(m_TfsState.Path, "ws") + "\" /></Workspace></Workspaces>");
            // Both changesets edit both files with the same committer and timestamp; the expected
            // file name below is built from the newer id, the database name, the date as two-digit
            // year_month_day, and the committer without its domain.
            m_TfsState.Write("changesets.xml", "<Changesets>" + string.Concat(new[] { "10", "11" }.Select(id => "<Changeset id=\"" + id + "\" committer=\"VALRALOR\\bob\" date=\"2026-12-02T11:00:00\">" +
                "<Change item=\"$/P/History/Torlato.mdf\" type=\"Edit\" itemType=\"File\" /><Change item=\"$/P/History/Torlato.ldf\" type=\"Edit\" itemType=\"File\" /></Changeset>")) + "</Changesets>");
            var args = new DatabaseComparerArgs { HistoryFolder = Path.Combine(m_TfsState.Path, "ws", "History"), ChangesFolder = Path.Combine(m_TfsState.Path, "ws", "Changes") };

            RunManager.GetRunner(args, typeof(DatabaseComparerRunner)).Execute();

            var changes = File.ReadAllLines(Path.Combine(m_TfsState.Path, "vc", "P", "Changes", "11_Torlato_26_12_02_bob.txt"));
            // Blank lines are dropped so that only headers and statements are compared.
            Assert.Equal(new[] { "-- Table Created: Settings", "-- Users Data Changes", "UPDATE [dbo].[Users] SET [Name]=N'Rob' WHERE [Id] = 2" }, changes.Where(l => l.Length > 0));
        }

        [Fact]
        public void DatabaseComparer_HistoryFolderWithoutChangesFolder_Fails()
        {
            // HistoryFolder is given without ChangesFolder, so the run has to fail with
            // RaltaZaFailedException.
            var exception = Assert.Throws<RaltaZaFailedException>(() => RunManager.GetRunner(new DatabaseComparerArgs { HistoryFolder = m_TfsState.Path }, typeof(DatabaseComparerRunner)).Execute());

            Assert.Equal("ChangesFolder argument is missing.", exception.FailureReason);
        }

        /// <summary>The stored query Bugs of MainProject and an active bug of team Red for each id, with the assignee field given.</summary>
        private void WriteBugs(string assignee, params int[] ids)
        {
            // The stored query selects every work item of the project, ordered by id.
            m_TfsState.Write("wit/MainProject/Queries/Shared/Bugs.wiq", "<WorkItemQuery><Wiql>SELECT [ID] FROM WorkItems WHERE [Team Project] = @project ORDER BY [ID]</Wiql></WorkItemQuery>");
            m_TfsState.Write("wit/MainProject/WorkItemTypes/Bug.xml", "<WORKITEMTYPE name=\"Bug\"><FIELDS><FIELD name=\"Priority\" /><FIELD name=\"Team\" /><FIELD name=\"Resolved Date\" /></FIELDS></WORKITEMTYPE>");
            // One work item file per id; any assignee field is placed before Created Date.
            foreach (var id in ids)
                m_TfsState.Write("workitems/" + id + ".xml", "<WorkItem project=\"MainProject\" type=\"Bug\"><Revision><Field name=\"Team Project\">MainProject</Field><Field name=\"State\">Active</Field>" +
                    "<Field name=\"Priority\">" + id + "</Field><Field name=\"Team\">Red</Field>" + assignee + "<Field name=\"Created Date\">2026-12-0" + id + "T09:00:00</Field></Revision></WorkItem>");
        }

        private void CreateDatabase(string name, string rows)
        {
            using (var connection = m_Sql.Open(name))
            {
                // The Users table and the given rows go in one batch, so the rows string can also
                // add further tables.
                new SqlCommand("CREATE TABLE Users (Id INT PRIMARY KEY, Name NVARCHAR(50)); " + rows, connection).ExecuteNonQuery();
            }
        }

        private string[] Read(string database, string query)
        {
            using (var connection = m_Sql.Open(database))
            using (var reader = new SqlCommand(query, connection).ExecuteReader())
            {
                // Enumerating the reader yields one record per row; DateTime values are cut to
                // year-month-day so expectations don't depend on time or culture.
                return reader.Cast<System.Data.IDataRecord>().Select(r => string.Join(" ", Enumerable.Range(0, r.FieldCount).Select(i => r[i] is DateTime ? ((DateTime)r[i]).ToString("yyyy-MM-dd") : r[i].ToString()))).ToArray();
            }
        }
    }
}
