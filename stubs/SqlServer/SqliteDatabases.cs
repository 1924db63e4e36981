// Stand-in for SQL Server: one SQLite file per database name under the data folder, created from <schemaFolder>/<name>.sql.
using System;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    internal class SqliteDatabases
    {
        private readonly string m_DataFolder;
        private readonly string m_SchemaFolder;

        public SqliteDatabases(string dataFolder, string schemaFolder)
        {
            m_DataFolder = dataFolder;
            m_SchemaFolder = schemaFolder;
        }

        public string PathOf(string database)
        {
            var path = Path.Combine(m_DataFolder, database + ".sqlite");
            lock (this)
            {
                var schema = m_SchemaFolder == null ? null : Path.Combine(m_SchemaFolder, database + ".sql");
                // A database that does not exist yet is made here from its .sql schema, where SQL
                // Server refuses to open an unknown database.
                if (!File.Exists(path) && schema != null && File.Exists(schema))
                {
                    using (var connection = new SqliteConnection("Data Source=" + path))
                    {
                        connection.Open();
                        var command = connection.CreateCommand();
                        command.CommandText = TSql.Rewrite(File.ReadAllText(schema), database, null);
                        command.ExecuteNonQuery();
                        Console.WriteLine("created {0} from {1}", path, schema);
                    }
                }
            }
            return path;
        }

        /// <summary>The databases: the files of the data folder.</summary>
        public string[] Names()
        {
            return Directory.GetFiles(m_DataFolder, "*.sqlite").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToArray();
        }

        public void Drop(string database)
        {
            var path = Path.Combine(m_DataFolder, database + ".sqlite");
            if (!File.Exists(path)) throw new InvalidOperationException(string.Format("Cannot drop the database '{0}', because it does not exist or you do not have permission.", database));
            SqliteConnection.ClearAllPools();
            File.Delete(path);
        }
    }
}
