/*
 * Stores TRX test-result blobs in the SQL Server table TrxData, where a row is identified by build
 * configuration id, version string and TFS root, using the "MTM" connection string. Each public
 * method opens its own connection through OpenConnection and disposes it when done, so no
 * connection state is shared between calls. InsertTrx writes or replaces a blob, GetAllTrx streams
 * rows back and decompresses their data when needed, and the delete methods work in two steps:
 * DeleteTrx blanks a row's Data and DeleteEmptyTrxRecords later removes rows whose Data is empty.
 * DeleteOldResults keeps only the highest version per build configuration under a root.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using ValraLor.Infrastructure.Common.Serialization;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Tests.Mtm
{
    public class MtmResultsDb : IMtmResultsStorage
    {
        /// <summary>
        /// Read once, when the type is first used, so later edits to the configuration are not
        /// picked up by a running process.
        /// </summary>
        private static readonly string ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["MTM"].ConnectionString;

        private readonly IRaltaZaLogger m_Logger;

        public MtmResultsDb(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }

        /// <summary>
        /// On failure the server name (DataSource) is added to the message and the original error
        /// is kept as the inner exception; on success the caller owns the open connection and must
        /// dispose it.
        /// </summary>
        private static SqlConnection OpenConnection()
        {
            var conn = new SqlConnection(ConnectionString);
            try {
                conn.Open();
            } catch (Exception ex) {
                throw new Exception(string.Format("Error opening connection [{0}]: {1}", new SqlConnectionStringBuilder(ConnectionString).DataSource, ex.Message), ex);
            }
            return conn;
        }

        /// <summary>
        /// Works as an upsert: it tries UPDATE first and only INSERTs when no row matched, so an
        /// existing row keeps its original AgentName and UserName, because the UPDATE sets only
        /// Data and UpdateDate.
        /// </summary>
        public void InsertTrx(Version version, string tfsRoot, string buildConfigurationId, byte[] trxData, string agentName, string userName)
        {
            using (var conn = OpenConnection()) {
                string command = "UPDATE TrxData SET Data=@Data, UpdateDate=@UpdateDate WHERE BuildConfigurationId=@BuildConfigurationId AND Version=@Version AND TfsRoot=@TfsRoot";
                var sql = new SqlCommand(command, conn);
                sql.Parameters.Add("BuildConfigurationId", System.Data.SqlDbType.NVarChar).Value = buildConfigurationId;
                sql.Parameters.Add("Version", System.Data.SqlDbType.NVarChar).Value = version.ToString();
                sql.Parameters.Add("TfsRoot", System.Data.SqlDbType.NVarChar).Value = tfsRoot;
                sql.Parameters.Add("Data", System.Data.SqlDbType.Image).Value = trxData;
                // Local-time ticks (100 ns units); DeleteTrx matches this exact value, so it also
                // acts as a row version.
                sql.Parameters.Add("UpdateDate", System.Data.SqlDbType.BigInt).Value = DateTime.Now.Ticks;
                sql.Parameters.Add("AgentName", System.Data.SqlDbType.NVarChar).Value = agentName;
                sql.Parameters.Add("UserName", System.Data.SqlDbType.NVarChar).Value = userName;

                var rows = sql.ExecuteNonQuery();

                // The same command object and parameters are reused for the INSERT; rows still
                // holds the UPDATE count, so a fresh insert is logged as changing 0 rows.
                if (rows == 0) {
                    command = "INSERT INTO TrxData(BuildConfigurationId, Version, TfsRoot, Data, UpdateDate, AgentName, UserName) VALUES(@BuildConfigurationId, @Version, @TfsRoot, @Data, @UpdateDate, @AgentName, @UserName)";
                    sql.CommandText = command;
                    sql.ExecuteNonQuery();
                }

                // Builds a readable form of the last executed statement by substituting each
                // parameter name with its value, with the binary blob shown as a placeholder.
                var log_command = sql.CommandText;
                foreach (SqlParameter parameter in sql.Parameters) {
                    log_command = log_command.Replace(parameter.ParameterName, (parameter.ParameterName == "Data") ? "someBinaryData" : parameter.Value.ToString());
                }
                m_Logger.Info("Execute: " + log_command + "changed: " + rows + "rows");
            }
        }

        /// <summary>
        /// Only roots containing '$' are returned; there is no ORDER BY, so the order of the array
        /// is whatever the server yields.
        /// </summary>
        public string[] GetAllTfsRoots()
        {
            using (var conn = OpenConnection()) {
                const string command = "SELECT DISTINCT TfsRoot FROM TrxData Where TfsRoot like '%$%'";
                var sql = new SqlCommand(command, conn);
                var list = new List<string>();
                using (var reader = sql.ExecuteReader()) {
                    while (reader.Read()) {
                        list.Add(reader["TfsRoot"].ToString());
                    }
                }
                return list.ToArray();
            }
        }

        /// <summary>
        /// An iterator: the connection opens only when enumeration starts and stays open until
        /// enumeration ends or the enumerator is disposed. Rows whose Data was blanked by DeleteTrx
        /// are skipped by the DATALENGTH filter.
        /// </summary>
        public IEnumerable<MtmTrxData> GetAllTrx(string tfsRoot)
        {
            using (var conn = OpenConnection()) {
                const string command = "SELECT * FROM TrxData WHERE TfsRoot=@TfsRoot AND DATALENGTH(Data)>0";
                var cmd = new SqlCommand(command, conn);
                // CommandTimeout is in seconds, so this allows long reads of many large blobs.
                cmd.CommandTimeout = 5000;
                cmd.Parameters.Add("TfsRoot", System.Data.SqlDbType.NVarChar).Value = tfsRoot;
                using (var reader = cmd.ExecuteReader()) {
                    while (reader.Read()) {
                        var data = new MtmTrxData();
                        data.BuildConfigurationId = reader["BuildConfigurationId"].ToString();
                        data.Version = reader["Version"].ToString();
                        data.TfsRoot = reader["TfsRoot"].ToString();
                        data.Data = UncompressData((byte[])reader["Data"]);
                        data.UpdateDate = Convert.ToInt64(reader["UpdateDate"]);
                        data.AgentName = reader["AgentName"].ToString();
                        data.UserName = reader["UserName"].ToString();
                        yield return data;
                    }
                }
            }
        }

		/// <summary>
		/// Decides by content rather than by a flag: if the bytes parse as an XML document they are
		/// returned unchanged, otherwise they go through CompressionService. Exceptions from
		/// XDocument.Load other than XmlException are not caught and propagate to the reader loop.
		/// </summary>
		private static byte[] UncompressData(byte[] bytes)
        {
            using (var uncompressedStream = new MemoryStream(bytes)) {
                // the data might already be uncompressed, in which case we just want to return it. 
                // it's only compressed with certain versions
                try {
                    XDocument.Load(uncompressedStream);
                    return bytes;
                } catch (XmlException) {
                    // need to decompress, swallow error
                }
            }

            // failed to load, decompress and return it
            var compressionService = new CompressionService();
            using (var compressedStream = new MemoryStream(bytes))
            using (var stream = compressionService.DecompressReadStream(compressedStream)) {
                return CompressionService.ReadFully(stream);
            }
        }

        /// <summary>
        /// Counts every row for the root, including rows with blanked Data, so it can exceed the
        /// number of items GetAllTrx yields.
        /// </summary>
        public int CountTrx(string tfsRoot)
        {
            using (var conn = OpenConnection()) {
                const string command = "SELECT COUNT(*) FROM TrxData WHERE TfsRoot=@TfsRoot";
                var cmd = new SqlCommand(command, conn);
                cmd.Parameters.Add("TfsRoot", System.Data.SqlDbType.NVarChar).Value = tfsRoot;
                object result = cmd.ExecuteScalar();
                return Convert.ToInt32(result);
            }
        }

        /// <summary>
        /// A soft delete: the row stays with empty Data until DeleteEmptyTrxRecords removes it.
        /// Matching on UpdateDate means that if InsertTrx has rewritten the row since it was read,
        /// nothing is changed and no error is raised.
        /// </summary>
        public void DeleteTrx(MtmTrxData trxData)
        {
            using (var conn = OpenConnection()) {
                string command = "UPDATE TrxData SET Data = '' WHERE BuildConfigurationId=@BuildConfigurationId AND Version=@Version AND TfsRoot=@TfsRoot AND UpdateDate=@UpdateDate";
                SqlCommand sql = new SqlCommand(command, conn);
                sql.CommandTimeout = 60;
                sql.Parameters.Add("BuildConfigurationId", System.Data.SqlDbType.NVarChar).Value = trxData.BuildConfigurationId;
                sql.Parameters.Add("Version", System.Data.SqlDbType.NVarChar).Value = trxData.Version;
                sql.Parameters.Add("TfsRoot", System.Data.SqlDbType.NVarChar).Value = trxData.TfsRoot;
                sql.Parameters.Add("UpdateDate", System.Data.SqlDbType.BigInt).Value = trxData.UpdateDate;
                sql.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Second step of deletion, removing the rows that DeleteTrx emptied.
        /// </summary>
        public void DeleteEmptyTrxRecords()
        {
            using (var conn = OpenConnection()) {
                string command = "Delete TrxData WHERE DATALENGTH(Data)=0";
                SqlCommand sql = new SqlCommand(command, conn);
                sql.CommandTimeout = 60;
                sql.ExecuteNonQuery();
            }
        }

        // Delete all test results except latest under each build configuration.
        public int DeleteOldResults(string tfsRoot)
        {
            // All versions for the root are read first and deleted afterwards, so an unparsable
            // version aborts the whole call before any row is removed.
            string command = "SELECT BuildConfigurationId, Version FROM TrxData WHERE TfsRoot=@TfsRoot";
            using (var conn = OpenConnection()) {
                SqlCommand sql = new SqlCommand(command, conn);
                sql.Parameters.Add("TfsRoot", System.Data.SqlDbType.NVarChar).Value = tfsRoot;

                var buildConfigurationToMaxVersion = new Dictionary<string, Version>();
                var buildConfigurationToListVersion = new Dictionary<string, List<Version>>();

                using (var reader = sql.ExecuteReader()) {
                    while (reader.Read()) {
                        string buildConfigurationId = reader["BuildConfigurationId"].ToString();
                        string versionString = reader["Version"].ToString();
                        Version version;
                        if (!Version.TryParse(versionString, out version)) {
                            m_Logger.ErrorFormat("Invalid Version Number '{0}' with BuildConfigurationId '{1}' in MTM Database.", versionString,buildConfigurationId);
                            throw new RaltaZaFailedException("Invalid Version Number");
                        }

                        if (!buildConfigurationToListVersion.ContainsKey(buildConfigurationId)) {
                            buildConfigurationToListVersion[buildConfigurationId] = new List<Version>();
                        }

                        // Each version is compared with System.Version, so "1.10" ranks above
                        // "1.9". Example for one configuration read in the order 1.2, 1.5, 1.3:
                        // max starts at 1.2; 1.5 is higher, so max becomes 1.5 and 1.2 goes to the
                        // list; 1.3 is lower, so it goes to the list, leaving [1.2, 1.3] to delete
                        // and 1.5 kept.
                        Version currentLatestVersion;
                        if (!buildConfigurationToMaxVersion.TryGetValue(buildConfigurationId, out currentLatestVersion)) {
                            buildConfigurationToMaxVersion[buildConfigurationId] = version;
                        } else {
                            if (currentLatestVersion < version) {
                                buildConfigurationToMaxVersion[buildConfigurationId] = version;
                                buildConfigurationToListVersion[buildConfigurationId].Add(currentLatestVersion);
                            } else {
                                buildConfigurationToListVersion[buildConfigurationId].Add(version);
                            }
                        }
                    }
                }

                int rows = 0; // Only for status reporting
                // The reader has been disposed at this point, which lets the same connection run
                // the DELETEs. There is no transaction, so deletes already done stay done if a
                // later one throws.
                foreach (KeyValuePair<string, List<Version>> kvp in buildConfigurationToListVersion) {
                    string buildConfigurationId = kvp.Key;
                    List<Version> versions = kvp.Value;
                    foreach (Version version in versions) {
                        command = "DELETE FROM TrxData WHERE TfsRoot=@TfsRoot AND BuildConfigurationId=@BuildConfigurationId AND Version=@Version";
                        sql = new SqlCommand(command, conn);
                        sql.CommandTimeout = 120;
                        sql.Parameters.Add("TfsRoot", System.Data.SqlDbType.NVarChar).Value = tfsRoot;
                        sql.Parameters.Add("BuildConfigurationId", System.Data.SqlDbType.NVarChar).Value = buildConfigurationId;
                        sql.Parameters.Add("Version", System.Data.SqlDbType.NVarChar).Value = version.ToString();
                        try {
                            int r = sql.ExecuteNonQuery();
                            // Zero affected rows means the row vanished since it was read; this is
                            // treated as a failure and stops the remaining deletes.
                            if (r == 0) {
                                m_Logger.ErrorFormat(
                                    "No rows were effected while trying to delete MTM result. TfsRoot={0}, BuildConfigurationId={1}, Version={2}", tfsRoot, buildConfigurationId, version);
                                throw new RaltaZaFailedException("Could not delete MTM result");
                            }
                            rows += r;
                        } catch (SqlException e) {
                            m_Logger.ErrorFormat("Error {0} while trying to delete MTM result. TfsRoot={1}, BuildConfigurationId={2}, Version={3}: {4}", e.ErrorCode, tfsRoot, buildConfigurationId, version, e);
                            throw new RaltaZaFailedException("Could not delete MTM result");
                        }
                    }
                }
                // Total rows removed across all configurations, returned for status reporting.
                return rows;
            }
        }
    }
}
