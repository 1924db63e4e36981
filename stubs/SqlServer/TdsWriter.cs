// Stand-in for SQL Server: writes the TDS reply tokens (ENVCHANGE, LOGINACK data, COLMETADATA, ROW, ERROR, DONE).
using System;
using System.IO;
using System.Text;

namespace SqlServer
{
    internal class TdsWriter
    {
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly DateTime Epoch = new DateTime(1900, 1, 1);
        private readonly MemoryStream m_Stream = new MemoryStream();

        public byte[] ToArray()
        {
            return m_Stream.ToArray();
        }

        public void Bytes(params byte[] bytes)
        {
            m_Stream.Write(bytes, 0, bytes.Length);
        }

        public void UShort(int value)
        {
            Bytes(BitConverter.GetBytes((ushort)value));
        }

        public void EnvChange(byte type, byte[] value, bool isText)
        {
            Bytes(0xE3);
            UShort(3 + value.Length);
            Bytes(type, (byte)(isText ? value.Length / 2 : value.Length));
            Bytes(value);
            Bytes(0);
        }

        public void Error(int number, string message)
        {
            Console.WriteLine("error {0}: {1}", number, message);
            var text = Encoding.Unicode.GetBytes(message);
            var server = Encoding.Unicode.GetBytes("SqlServerStandIn");
            // The server name is fixed, the state is always 1, the class always 16 and the line
            // number 1, whereas SQL Server sends its own name and the real state, class and line.
            Bytes(0xAA);
            UShort(4 + 1 + 1 + 2 + text.Length + 1 + server.Length + 1 + 4);
            Bytes(BitConverter.GetBytes(number));
            Bytes(1, 16);
            UShort(text.Length / 2);
            Bytes(text);
            Bytes((byte)(server.Length / 2));
            Bytes(server);
            Bytes(0, 1, 0, 0, 0);
        }

        /// <summary>status: 0x01 more, 0x02 error, 0x10 count, 0x20 attention; curCmd 0xC1 is SELECT.</summary>
        public void Done(int status, int curCmd, long count, bool inProcedure)
        {
            Bytes(inProcedure ? (byte)0xFF : (byte)0xFD);
            UShort(status);
            UShort(curCmd);
            Bytes(BitConverter.GetBytes(count));
        }

        public void ProcedureEnd(int status)
        {
            // The return status is always 0, unlike SQL Server, which sends the procedure's own
            // return value.
            Bytes(0x79, 0, 0, 0, 0);
            Bytes(0xFE);
            UShort(status);
            UShort(0xE0);
            Bytes(new byte[8]);
        }

        public void ColumnMetadata(string[] names, char[] types)
        {
            Bytes(0x81);
            UShort(names.Length);
            for (int i = 0; i < names.Length; i++)
            {
                // Every column is declared nullable with user type 0, text as nvarchar(max) and
                // 'x' as varbinary(max), whereas SQL Server describes each column by its declared
                // type.
                Bytes(0, 0, 0, 0, 1, 0);
                switch (types[i])
                {
                    case 'i': Bytes(0x26, 4); break;
                    case 'l': Bytes(0x26, 8); break;
                    case 'b': Bytes(0x68, 1); break;
                    case 'f': Bytes(0x6D, 8); break;
                    case 'd': Bytes(0x6F, 8); break;
                    case 'x': Bytes(0xA5, 0xFF, 0xFF); break;
                    default: Bytes(0xE7, 0xFF, 0xFF); Bytes(Collation); break;
                }
                var name = Encoding.Unicode.GetBytes(names[i]);
                Bytes((byte)(name.Length / 2));
                Bytes(name);
            }
        }

        public void Row(object[] values, char[] types)
        {
            Bytes(0xD1);
            for (int i = 0; i < values.Length; i++)
            {
                object value = values[i];
                bool isNull = value == null || value is DBNull;
                switch (types[i])
                {
                    case 'i': Fixed(isNull ? null : BitConverter.GetBytes(Convert.ToInt32(value))); break;
                    case 'l': Fixed(isNull ? null : BitConverter.GetBytes(Convert.ToInt64(value))); break;
                    case 'b': Fixed(isNull ? null : new[] { (byte)(Convert.ToInt64(value) != 0 ? 1 : 0) }); break;
                    case 'f': Fixed(isNull ? null : BitConverter.GetBytes(Convert.ToDouble(value))); break;
                    case 'd': Fixed(isNull ? null : DateTimeBytes(Convert.ToDateTime(value))); break;
                    case 'x': Plp(isNull ? null : (byte[])value); break;
                    default: Plp(isNull ? null : Encoding.Unicode.GetBytes(Convert.ToString(value))); break;
                }
            }
        }

        private void Fixed(byte[] bytes)
        {
            Bytes((byte)(bytes == null ? 0 : bytes.Length));
            if (bytes != null)
            {
                Bytes(bytes);
            }
        }

        private void Plp(byte[] bytes)
        {
            if (bytes == null)
            {
                Bytes(BitConverter.GetBytes(ulong.MaxValue));
                return;
            }
            Bytes(BitConverter.GetBytes((ulong)bytes.Length));
            if (bytes.Length > 0)
            {
                Bytes(BitConverter.GetBytes(bytes.Length));
                Bytes(bytes);
            }
            Bytes(0, 0, 0, 0);
        }

        private static byte[] DateTimeBytes(DateTime value)
        {
            var bytes = new byte[8];
            BitConverter.GetBytes((int)(value.Date - Epoch).TotalDays).CopyTo(bytes, 0);
            BitConverter.GetBytes((int)Math.Round(value.TimeOfDay.TotalMilliseconds * 0.3)).CopyTo(bytes, 4);
            return bytes;
        }
    }
}
