// Stand-in for PetaPoco's Database: runs SQL with @0, @1, ... parameters through the ADO.NET provider
// named by providerName and maps result columns to properties by name (case-insensitive).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PetaPoco
{
    public class Database
    {
        private static readonly Regex s_PositionalParameter = new Regex(@"(?<!@)@(?<index>\d+)(?!\w)", RegexOptions.Compiled);

        private readonly string m_ConnectionString;
        private readonly string m_ProviderName;
        private readonly DbProviderFactory m_Factory;

        public Database(string connectionString, string providerName)
        {
            m_ConnectionString = connectionString;
            m_ProviderName = providerName;
            m_Factory = DbProviderFactories.GetFactory(providerName);
        }

        public int CommandTimeout { get; set; }

        /// <summary>
        /// The sql runs exactly as given, whereas PetaPoco puts a SELECT ... FROM clause in front
        /// of sql that starts without one.
        /// </summary>
        public List<T> Fetch<T>(string sql, params object[] args)
        {
            using (var connection = OpenConnection())
            using (var command = CreateCommand(connection, sql, args))
            using (var reader = command.ExecuteReader())
            {
                var result = new List<T>();
                var mapper = new PocoMapper(typeof(T), reader);
                while (reader.Read())
                {
                    result.Add((T)mapper.Map(reader));
                }

                return result;
            }
        }

        public T SingleOrDefault<T>(string sql, params object[] args)
        {
            return Fetch<T>(sql, args).SingleOrDefault();
        }

        public int Execute(string sql, params object[] args)
        {
            using (var connection = OpenConnection())
            using (var command = CreateCommand(connection, sql, args))
            {
                return command.ExecuteNonQuery();
            }
        }

        public object Insert(string tableName, string primaryKeyName, bool autoIncrement, object poco)
        {
            var primaryKey = PocoMapper.FindProperty(poco.GetType(), primaryKeyName);
            var columns = PocoMapper.GetColumns(poco.GetType())
                .Where(property => !(autoIncrement && property.Name.Equals(primaryKeyName, StringComparison.OrdinalIgnoreCase)))
                .ToList();

            var sql = new StringBuilder();
            sql.Append("INSERT INTO ").Append(EscapeTableName(tableName))
                .Append(" (").Append(string.Join(",", columns.Select(column => EscapeIdentifier(column.Name)))).Append(")")
                .Append(" VALUES (").Append(string.Join(",", columns.Select((column, index) => "@" + index))).Append(")");
            var args = columns.Select(column => PocoMapper.ToDbValue(column.GetValue(poco, null))).ToArray();

            using (var connection = OpenConnection())
            {
                if (!autoIncrement)
                {
                    using (var command = CreateCommand(connection, sql.ToString(), args))
                    {
                        command.ExecuteNonQuery();
                    }

                    return primaryKey == null ? null : primaryKey.GetValue(poco, null);
                }

                sql.Append(";\n").Append(GetIdentityQuery()).Append(";");
                using (var command = CreateCommand(connection, sql.ToString(), args))
                {
                    var id = command.ExecuteScalar();
                    if (primaryKey != null && primaryKey.CanWrite && id != null && id != DBNull.Value)
                    {
                        primaryKey.SetValue(poco, PocoMapper.FromDbValue(id, primaryKey.PropertyType), null);
                    }

                    return id;
                }
            }
        }

        public int Update(string tableName, string primaryKeyName, object poco)
        {
            var primaryKey = PocoMapper.FindProperty(poco.GetType(), primaryKeyName);
            if (primaryKey == null)
            {
                throw new InvalidOperationException(string.Format("{0} has no primary key property {1}", poco.GetType().Name, primaryKeyName));
            }

            var columns = PocoMapper.GetColumns(poco.GetType())
                .Where(property => !property.Name.Equals(primaryKeyName, StringComparison.OrdinalIgnoreCase))
                .ToList();

            var sql = new StringBuilder();
            sql.Append("UPDATE ").Append(EscapeTableName(tableName)).Append(" SET ")
                .Append(string.Join(", ", columns.Select((column, index) => EscapeIdentifier(column.Name) + " = @" + index)))
                .Append(" WHERE ").Append(EscapeIdentifier(primaryKeyName)).Append(" = @").Append(columns.Count);
            var args = columns.Select(column => PocoMapper.ToDbValue(column.GetValue(poco, null)))
                .Concat(new[] { PocoMapper.ToDbValue(primaryKey.GetValue(poco, null)) })
                .ToArray();

            return Execute(sql.ToString(), args);
        }

        private DbConnection OpenConnection()
        {
            var connection = m_Factory.CreateConnection();
            if (connection == null)
            {
                throw new InvalidOperationException("The provider " + m_ProviderName + " gave no connection");
            }

            connection.ConnectionString = m_ConnectionString;
            connection.Open();
            return connection;
        }

        private DbCommand CreateCommand(DbConnection connection, string sql, object[] args)
        {
            var command = connection.CreateCommand();
            command.CommandType = CommandType.Text;
            if (CommandTimeout > 0)
            {
                command.CommandTimeout = CommandTimeout;
            }

            args = args ?? new object[0];
            var added = new HashSet<int>();
            // Only positional @n markers are bound. PetaPoco also binds @name from the properties
            // of an object argument and expands a list argument into several parameters, and this
            // stub does neither.
            command.CommandText = s_PositionalParameter.Replace(sql, match =>
            {
                var index = int.Parse(match.Groups["index"].Value);
                if (index >= args.Length)
                {
                    throw new ArgumentOutOfRangeException("args", string.Format("Parameter '@{0}' given but only {1} argument(s) passed: {2}", index, args.Length, sql));
                }

                if (added.Add(index))
                {
                    var parameter = command.CreateParameter();
                    parameter.ParameterName = "@" + index;
                    parameter.Value = PocoMapper.ToDbValue(args[index]);
                    command.Parameters.Add(parameter);
                }

                return "@" + index;
            });

            return command;
        }

        private string GetIdentityQuery()
        {
            return m_ProviderName.IndexOf("Sqlite", StringComparison.OrdinalIgnoreCase) >= 0
                ? "SELECT last_insert_rowid()"
                : "SELECT SCOPE_IDENTITY() AS NewID";
        }

        private static string EscapeTableName(string tableName)
        {
            return tableName.IndexOf('.') >= 0 ? tableName : EscapeIdentifier(tableName);
        }

        private static string EscapeIdentifier(string name)
        {
            return "[" + name + "]";
        }
    }
}
