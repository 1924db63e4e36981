// Stand-in for SQL Server: listens on 127.0.0.1:<port>, speaks the part of TDS that System.Data.SqlClient uses
// (pre-login without encryption, login, SQL batches, RPC sp_executesql) and runs each statement on
// <dataFolder>/<database>.sqlite. A new database is created from <schemaFolder>/<database>.sql when that file exists.
// Usage: dotnet SqlServer.dll <port> <dataFolder> [schemaFolder]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace SqlServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: SqlServer <port> <dataFolder> [schemaFolder]");
                Environment.Exit(2);
            }
            Directory.CreateDirectory(args[1]);
            var databases = new SqliteDatabases(args[1], args.Length > 2 ? args[2] : null);
            // Binds loopback only, unlike SQL Server, which can also accept remote connections.
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SqlServer stand-in listening on 127.0.0.1:{0}, data in {1}", args[0], args[1]);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                Task.Run(() => new TdsSession(client, databases).Run());
            }
        }
    }
}
