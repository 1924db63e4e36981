// Stand-in for SQL Server: one client connection speaking TDS 7.4 (pre-login, login, SQL batch, RPC sp_executesql, attention).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServer
{
    /// <summary>
    /// Serves one client connection until its stream ends, answering each reassembled TDS message
    /// with one reply split to the packet size the client sent at login. Unlike SQL Server, it
    /// accepts any login without checking credentials, always answers pre-login with encryption not
    /// supported and MARS off, and runs remote procedure calls only for sp_executesql, named or by
    /// its procedure id.
    /// </summary>
    internal class TdsSession
    {
        private const byte Prelogin = 0x12, Login7 = 0x10, SqlBatch = 0x01, Rpc = 0x03, Attention = 0x06, Reply = 0x04;
        private readonly TcpClient m_Client;
        private readonly Stream m_Stream;
        private readonly SqliteDatabases m_Databases;
        private int m_PacketSize = 4096;
        private SqlRunner m_Runner;

        public TdsSession(TcpClient client, SqliteDatabases databases)
        {
            m_Client = client;
            m_Stream = client.GetStream();
            m_Databases = databases;
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] message;
                while ((message = ReadMessage(out type)) != null)
                {
                    var reply = new TdsWriter();
                    switch (type)
                    {
                        case Prelogin: WritePrelogin(reply); break;
                        case Login7: Login(message, reply); break;
                        case SqlBatch: m_Runner.Run(Encoding.Unicode.GetString(message, SkipHeaders(message), message.Length - SkipHeaders(message)), new Dictionary<string, object>(), false, reply); break;
                        case Rpc: RunRpc(message, reply); break;
                        case Attention: reply.Done(0x20, 0, 0, false); break;
                        default: reply.Error(40000, "The SqlServer stand-in does not serve TDS message type 0x" + type.ToString("X2")); reply.Done(0x02, 0, 0, false); break;
                    }
                    WriteMessage(reply.ToArray());
                }
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ObjectDisposedException)
            {
            }
            finally
            {
                m_Runner?.Dispose();
                m_Client.Close();
            }
        }

        private static void WritePrelogin(TdsWriter reply)
        {
            // options VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS (0 = off), then the data they point at
            byte[][] data = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            int offset = data.Length * 5 + 1;
            for (int i = 0; i < data.Length; i++)
            {
                reply.Bytes((byte)i, (byte)(offset >> 8), (byte)offset, 0, (byte)data[i].Length);
                offset += data[i].Length;
            }
            reply.Bytes(0xFF);
            foreach (var d in data)
            {
                reply.Bytes(d);
            }
        }

        private void Login(byte[] m, TdsWriter reply)
        {
            m_PacketSize = BitConverter.ToInt32(m, 8);
            Func<int, string> field = at => Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, at), BitConverter.ToUInt16(m, at + 2) * 2);
            string database = field(68);
            m_Runner = new SqlRunner(m_Databases, database.Length == 0 ? "master" : database);
            Console.WriteLine("login {0} to {1}", field(40), m_Runner.Database);
            reply.EnvChange(1, Encoding.Unicode.GetBytes(m_Runner.Database), true);
            reply.EnvChange(7, TdsWriter.Collation, false);
            reply.EnvChange(4, Encoding.Unicode.GetBytes(m_PacketSize.ToString()), true);
            var progName = Encoding.Unicode.GetBytes("Microsoft SQL Server");
            reply.Bytes(0xAD);
            reply.UShort(1 + 4 + 1 + progName.Length + 4);
            reply.Bytes(1, 0x74, 0, 0, 4, (byte)(progName.Length / 2));
            reply.Bytes(progName);
            reply.Bytes(15, 0, 0x07, 0xD0);
            reply.Done(0, 0, 0, false);
        }

        private void RunRpc(byte[] m, TdsWriter reply)
        {
            var reader = new BinaryReader(new MemoryStream(m, SkipHeaders(m), m.Length - SkipHeaders(m)), Encoding.Unicode);
            int nameLength = reader.ReadUInt16();
            string procedure = nameLength == 0xFFFF ? "#" + reader.ReadUInt16() : new string(reader.ReadChars(nameLength));
            reader.ReadUInt16();
            var values = new List<KeyValuePair<string, object>>();
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                string name = new string(reader.ReadChars(reader.ReadByte()));
                byte status = reader.ReadByte();
                values.Add(new KeyValuePair<string, object>(name, TdsValueReader.Read(reader)));
                if ((status & 0x02) != 0 && values.Count > 2)
                {
                    // fDefaultValue: a parameter sent without a value (SqlParameter.Value null); sp_executesql's parameters have no default
                    reply.Error(8178, string.Format("The parameterized query '({0}){1}' expects the parameter '{2}', which was not supplied.", values[1].Value, values[0].Value, name));
                    reply.Done(0x02, 0, 0, true);
                    return;
                }
            }
            if (procedure != "#10" && !procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                reply.Error(2812, "Could not find stored procedure '" + procedure + "' (the SqlServer stand-in runs sp_executesql only).");
                reply.Done(0x02, 0, 0, true);
                return;
            }
            var parameters = new Dictionary<string, object>();
            for (int i = 2; i < values.Count; i++)
            {
                parameters[values[i].Key] = values[i].Value;
            }
            m_Runner.Run((string)values[0].Value, parameters, true, reply);
        }

        private static int SkipHeaders(byte[] m)
        {
            return BitConverter.ToInt32(m, 0);
        }

        private byte[] ReadMessage(out byte type)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadFully(header))
                {
                    return null;
                }
                type = header[0];
                var body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFully(body))
                {
                    return null;
                }
                message.Write(body, 0, body.Length);
                if ((header[1] & 1) != 0)
                {
                    return message.ToArray();
                }
            }
        }

        private bool ReadFully(byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                if ((n = m_Stream.Read(buffer, read, buffer.Length - read)) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        private void WriteMessage(byte[] payload)
        {
            int chunk = m_PacketSize - 8, packetId = 1;
            for (int at = 0; at < payload.Length || at == 0; at += chunk)
            {
                int length = Math.Min(chunk, payload.Length - at);
                bool last = at + chunk >= payload.Length;
                var packet = new byte[length + 8];
                packet[0] = Reply;
                packet[1] = (byte)(last ? 1 : 0);
                packet[2] = (byte)(packet.Length >> 8);
                packet[3] = (byte)packet.Length;
                packet[6] = (byte)packetId++;
                Array.Copy(payload, at, packet, 8, length);
                m_Stream.Write(packet, 0, packet.Length);
                if (last)
                {
                    break;
                }
            }
        }
    }
}
