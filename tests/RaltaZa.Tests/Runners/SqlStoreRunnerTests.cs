/*
 * Runs two runners that write to SQL Server, PermissionTestParserRunner and InsertToMtmDbRunner,
 * against a SqlServerStandIn created for each test, with input files in a TempFolder. Read then
 * queries a database and turns each row into one space-joined string. Binary columns are first
 * decompressed and decoded as UTF-8, so compressed TRX data can be compared as text.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using RaltaZa.Runners.InsertToMtmDb;
using RaltaZa.Runners.PermissionTestParser;
using ValraLor.Infrastructure.Common.CopyFiles;
using ValraLor.Infrastructure.Common.Serialization;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class SqlStoreRunnerTests : IDisposable
    {
        /// <summary>
        /// One scenario, Login, with two user results. TestPassed is a string, and Duration_ms is a
        /// number.
        /// </summary>
        private const string PermissionResults = @"{""Login"":{""UserTestResults"":[
            {""UserType"":""Admin"",""TestPassed"":""True"",""Error"":"""",""Duration_ms"":12},
            {""UserType"":""Guest"",""TestPassed"":""False"",""Error"":""Denied"",""Duration_ms"":7}]}}";

        private readonly SqlServerStandIn m_Sql = new SqlServerStandIn();
        private readonly TempFolder m_Folder = new TempFolder();

        public void Dispose()
        {
            m_Folder.Dispose();
            m_Sql.Dispose();
        }

        [Fact]
        public void PermissionTestParser_ZipOfTwoFiles_StoresOneRowPerUserResult()
        {
            m_Folder.Write("results/a.json", PermissionResults);
            // Renaming the scenario gives a second file with the same users under the Logout
            // scenario.
            m_Folder.Write("results/b.json", PermissionResults.Replace("Login", "Logout"));
            var zip = Path.Combine(m_Folder.Path, "results.zip");
            // The zip holds only the two JSON files, taken from the results folder without
            // recursion or a filter.
            new FastZip().CreateZip(zip, Path.Combine(m_Folder.Path, "results"), false, null);
            var args = new PermissionTestParserArgs { ArtifactPermissionPath = zip, SolutionRoot = m_Folder.Path, BuildFlavor = BuildFlavor.Debug, Version = "555" };

            RunManager.GetRunner(args, typeof(PermissionTestParserRunner)).Execute();

            var rows = Read("TeamCity", "SELECT ScenarioName, UserType, TestResult, Error, ChangeSetNumber, Duration_ms FROM PermissionsAutomation ORDER BY ScenarioName, UserType");
            // Two files with two users each give four rows. Version "555" is stored as
            // ChangeSetNumber. An empty Error leaves two spaces between the result and the
            // changeset, as in "Login Admin True  555 12".
            Assert.Equal(new[] { "Login Admin True  555 12", "Login Guest False Denied 555 7", "Logout Admin True  555 12", "Logout Guest False Denied 555 7" }, rows);
        }

        [Fact]
        public void PermissionTestParser_RefusesAPathThatDoesNotExist()
        {
            var args = new PermissionTestParserArgs { ArtifactPermissionPath = Path.Combine(m_Folder.Path, "nope.json"), SolutionRoot = m_Folder.Path, BuildFlavor = BuildFlavor.Debug };

            // The missing path is caught by argument validation before any runner starts, and the
            // help text names the file.
            Assert.False(args.IsValid());
            Assert.Contains("nope.json does not exist.", args.GetHelpText(200));
        }

        [Fact]
        public void InsertToMtmDb_StoresEachTrxCompressed_AndUpdatesItOnTheNextRun()
        {
            Directory.CreateDirectory(Path.Combine(m_Folder.Path, "Binaries"));
            // The expected Version column below is this assembly's version, and this copy under
            // Binaries is the one placed where the runner reads it.
            File.Copy(typeof(CompressionService).Assembly.Location, Path.Combine(m_Folder.Path, "Binaries", "ValraLor.Infrastructure.Common.dll"));
            var trx = m_Folder.Write("UnitTestResults/Calc.trx", "<TestRun id=\"1\" />");
            m_Folder.Write("UnitTestResults/Other.trx", "<TestRun id=\"2\" />");
            var args = new InsertToMtmDbArgs { SolutionRoot = m_Folder.Path, BuildFlavor = BuildFlavor.Debug, TfsRoot = "$/P/Main" };

            RunManager.GetRunner(args, typeof(InsertToMtmDbRunner)).Execute();
            // Calc.trx is rewritten between the runs. The test expects exactly one row per file
            // afterwards, with Calc's data updated to id 3, so the second run updates rows instead
            // of adding them.
            File.WriteAllText(trx, "<TestRun id=\"3\" />");
            RunManager.GetRunner(args, typeof(InsertToMtmDbRunner)).Execute();

            var rows = Read("MTM", "SELECT BuildConfigurationId, Version, TfsRoot, Data FROM TrxData ORDER BY BuildConfigurationId");
            var version = typeof(CompressionService).Assembly.GetName().Version;
            Assert.Equal(new[] { "Calc.trx " + version + " $/P/Main <TestRun id=\"3\" />", "Other.trx " + version + " $/P/Main <TestRun id=\"2\" />" }, rows);
        }

        /// <summary>
        /// Opens the named database, runs the query, and turns each row into one space-joined
        /// string. A byte[] value is decompressed and any other value is converted with ToString.
        /// </summary>
        private List<string> Read(string database, string query)
        {
            var rows = new List<string>();
            using (var connection = m_Sql.Open(database))
            using (var reader = new SqlCommand(query, connection).ExecuteReader())
            {
                while (reader.Read())
                {
                    var values = new string[reader.FieldCount];
                    for (int i = 0; i < values.Length; i++)
                    {
                        // Only binary columns come back as byte[]. For a binary column the as-cast
                        // succeeds and the value is decompressed.
                        var data = reader[i] as byte[];
                        values[i] = data == null ? reader[i].ToString() : Decompress(data);
                    }
                    rows.Add(string.Join(" ", values));
                }
            }
            return rows;
        }

        private static string Decompress(byte[] data)
        {
            using (var stream = new CompressionService().DecompressReadStream(new MemoryStream(data)))
            {
                // ReadFully drains the decompressing stream, and the bytes are decoded as UTF-8
                // text.
                return Encoding.UTF8.GetString(CompressionService.ReadFully(stream));
            }
        }
    }
}
