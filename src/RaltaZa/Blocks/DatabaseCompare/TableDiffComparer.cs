/*
 * Compares the data of one table between two databases by running tablediff.exe from the directory
 * of the executing assembly. The new database is the source and the old one the destination, and
 * the tool writes a SQL script to a temporary file. An exit code of 0 gives null, meaning no
 * changes; otherwise the script, stripped of comment and blank lines, is returned as a
 * DatabaseChangeDescription. The file also defines DatabaseChangeDescription, the title-and-text
 * pair both comparers return.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using ValraLor.Infrastructure.Common.FileSystem;
using ValraLor.Infrastructure.Common.Helpers;
using RaltaZa.Helpers;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.DatabaseCompare
{
    public class TableDiffComparer : ITableDiffComparer
    {
        private readonly IFileSystem m_FileSystem;
        private readonly IProcessRunnerHelper m_RunProcessHelper;
        private readonly IRaltaZaLogger m_Logger;

        public TableDiffComparer(IFileSystem fileSystem, IProcessRunnerHelper runProcessHelper, IRaltaZaLogger logger)
        {
            m_FileSystem = fileSystem;
            m_RunProcessHelper = runProcessHelper;
            m_Logger = logger;
        }

        public DatabaseChangeDescription Compare(string sqlServer, string oldDatabase, string newDatabase, string tableName)
        {
            var executable = GetTableDiffUtilityPath();
            // A random path with a .sql extension, passed to the tool through the -f argument.
            string changesFile = PathHelper.GetRandomFilePath() + ".sql";

            string args = "-sourceserver " + Quote(sqlServer) + " -sourcedatabase " + Quote(newDatabase) + " -sourcetable " + Quote(tableName) +
                            " -destinationserver " + Quote(sqlServer) + " -destinationdatabase " + Quote(oldDatabase) + " -destinationtable " + Quote(tableName) + string.Format(" -f \"{0}\"", changesFile);

            RunResult runResult = m_RunProcessHelper.Run(executable, args, null, 0, throwIfFailed: false);

            // Exit code 0 is treated as no data differences, so no script is read.
            if (runResult.ExitCode == 0)
            {
                return null;
            }

            // A non-zero exit code with no script file counts as a failure. The tool's output is
            // logged before throwing.
            if (!m_FileSystem.FileExists(changesFile))
            {
                this.m_Logger.ErrorFormat("Changes file not found. Output was: " + runResult.Output);
                throw new RaltaZaFailedException("Error in SQL Table Comparer");
            }

            string changes = PrepareChanges(m_FileSystem.ReadAllText(changesFile));

            // The changes have already been read at this point, so failing to delete the temporary
            // script is ignored.
            try
            {
                this.m_FileSystem.DeleteFile(changesFile, false);
            }
            catch
            {

            }

            return new DatabaseChangeDescription(tableName + " Data Changes", changes);
        }

        /// <summary>
        /// Wraps a value in double quotes and escapes inner quotes with a backslash. For example,
        /// a"b becomes "a\"b", and null becomes "".
        /// </summary>
        private static string Quote(string value)
        {
            return "\"" + (value ?? string.Empty).Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// Splitting on Environment.NewLine with RemoveEmptyEntries drops blank lines, and lines
        /// starting with "--" are dropped too. For example, "-- header\r\n\r\nUPDATE ...\r\n"
        /// becomes "UPDATE ...\r\n".
        /// </summary>
        private static string PrepareChanges(string changes)
        {
            StringBuilder res = new StringBuilder();

            string[] lines = changes.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string next in lines)
            {
                if (next.StartsWith("--"))
                {
                    continue;
                }

                res.AppendLine(next);
            }

            return res.ToString();
        }

        private static string GetTableDiffUtilityPath()
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty, "tablediff.exe");
        }
    }

    /// <summary>
    /// Title is written as a "-- " heading in the change file. Changes is empty for created and
    /// deleted tables, and the writer then omits the body.
    /// </summary>
    public class DatabaseChangeDescription
    {
        public string Title { get; set; }

        public string Changes { get; private set; }

        public DatabaseChangeDescription(string title, string changes)
        {
            Title = title;
            this.Changes = changes;
        }
    }
}
