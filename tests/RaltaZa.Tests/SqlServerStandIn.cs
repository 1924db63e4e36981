/*
 * Launches the stubs SqlServer build with dotnet on port 14330, giving it a temp data folder and
 * the checkout's src/Sql folder. The constructor returns only once that port accepts TCP
 * connections. Dispose clears pools, kills and awaits the process, then deletes the folder.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace RaltaZa.Tests
{
    /// <summary>
    /// Starts stubs/SqlServer on the port that src/App.config's connection strings name, keeping its databases in a temp folder.
    /// </summary>
    public sealed class SqlServerStandIn : IDisposable
    {
        public const string Server = "127.0.0.1,14330";

        private readonly TempFolder m_Data = new TempFolder();
        private readonly Process m_Process;

        public SqlServerStandIn()
        {
            // The checkout root is taken as five levels above the test output folder, so this
            // depends on the build output depth.
            var root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
            var server = Path.Combine(root, "stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll");
            m_Process = Process.Start(new ProcessStartInfo("dotnet", string.Format("\"{0}\" 14330 \"{1}\" \"{2}\"", server, m_Data.Path, Path.Combine(root, "src/Sql")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            m_Process.OutputDataReceived += (sender, line) => { };
            // Reading stdout asynchronously into an empty handler keeps the redirected pipe
            // drained, so the server cannot stall on a full buffer.
            m_Process.BeginOutputReadLine();
            // Retries every 100 ms. Once 100 attempts fail or the process has exited, the filter
            // lets the SocketException escape the constructor.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", 14330))
                    {
                        return;
                    }
                }
                catch (SocketException) when (attempt < 100 && !m_Process.HasExited)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public string DataFolder
        {
            get { return m_Data.Path; }
        }

        public SqlConnection Open(string database)
        {
            var connection = new SqlConnection("Data Source=" + Server + ";Initial Catalog=" + database + ";User ID=test;Password=test");
            connection.Open();
            return connection;
        }

        public void Dispose()
        {
            // Pools are emptied so later tests do not reuse connections to a dead server.
            SqlConnection.ClearAllPools();
            m_Process.Kill();
            m_Process.WaitForExit();
            m_Process.Dispose();
            m_Data.Dispose();
        }
    }
}
