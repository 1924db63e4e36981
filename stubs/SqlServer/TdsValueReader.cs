// Stand-in for SQL Server: reads an RPC parameter (TYPE_INFO and value) as the client sends it.
using System;
using System.IO;
using System.Text;

namespace SqlServer
{
    internal static class TdsValueReader
    {
        private static readonly Encoding Latin1 = Encoding.Latin1;

        public static object Read(BinaryReader r)
        {
            byte type = r.ReadByte();
            switch (type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                    r.ReadByte();
                    return Fixed(type, r.ReadBytes(r.ReadByte()));
                case 0x6A: case 0x6C:
                    r.ReadBytes(2);
                    byte scale = r.ReadByte();
                    var number = r.ReadBytes(r.ReadByte());
                    if (number.Length == 0) return null;
                    var digits = new byte[16];
                    Array.Copy(number, 1, digits, 0, number.Length - 1);
                    return new decimal(BitConverter.ToInt32(digits, 0), BitConverter.ToInt32(digits, 4), BitConverter.ToInt32(digits, 8), number[0] == 0, scale);
                case 0x28:
                    var date = r.ReadBytes(r.ReadByte());
                    return date.Length == 0 ? null : (object)DateTime.MinValue.AddDays(date[0] | date[1] << 8 | date[2] << 16);
                case 0x29: case 0x2A: case 0x2B:
                    byte timeScale = r.ReadByte();
                    var time = r.ReadBytes(r.ReadByte());
                    // For datetimeoffset (0x2B) the two trailing offset bytes are read but
                    // dropped, so a plain DateTime comes back, unlike SQL Server, which keeps the
                    // offset.
                    return time.Length == 0 ? null : (object)DateTime2(time, timeScale, type);
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                    int maxLength = r.ReadUInt16();
                    bool unicode = type == 0xE7 || type == 0xEF, binary = type == 0xA5 || type == 0xAD;
                    // The five collation bytes are skipped and non-Unicode text is always decoded
                    // as Latin-1, whereas SQL Server decodes it by that collation's code page.
                    if (!binary) r.ReadBytes(5);
                    byte[] data;
                    if (maxLength == 0xFFFF)
                    {
                        data = ReadPlp(r);
                    }
                    else
                    {
                        int length = r.ReadUInt16();
                        data = length == 0xFFFF ? null : r.ReadBytes(length);
                    }
                    return data == null || binary ? data : (object)(unicode ? Encoding.Unicode : Latin1).GetString(data);
                case 0x22: case 0x23: case 0x63:
                    r.ReadInt32();
                    if (type != 0x22) r.ReadBytes(5);
                    int longLength = r.ReadInt32();
                    var longData = longLength == -1 ? null : r.ReadBytes(longLength);
                    return longData == null || type == 0x22 ? longData : (object)(type == 0x63 ? Encoding.Unicode : Latin1).GetString(longData);
                // Any type byte not listed above throws here, whereas SQL Server also accepts
                // other RPC parameter types, for example xml, sql_variant and table-valued ones.
                default:
                    throw new NotSupportedException("The SqlServer stand-in does not read parameters of TDS type 0x" + type.ToString("X2"));
            }
        }

        private static object Fixed(byte type, byte[] v)
        {
            if (v.Length == 0) return null;
            switch (type)
            {
                case 0x26: return v.Length == 1 ? v[0] : v.Length == 2 ? BitConverter.ToInt16(v, 0) : v.Length == 4 ? BitConverter.ToInt32(v, 0) : (object)BitConverter.ToInt64(v, 0);
                case 0x68: return v[0] != 0;
                case 0x6D: return v.Length == 4 ? BitConverter.ToSingle(v, 0) : (object)BitConverter.ToDouble(v, 0);
                case 0x6E: return (v.Length == 4 ? BitConverter.ToInt32(v, 0) : ((long)BitConverter.ToInt32(v, 0) << 32) | BitConverter.ToUInt32(v, 4)) / 10000m;
                case 0x6F:
                    return v.Length == 4
                        ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(v, 0)).AddMinutes(BitConverter.ToUInt16(v, 2))
                        : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v, 0)).AddMilliseconds(BitConverter.ToInt32(v, 4) / 0.3);
                default: return new Guid(v);
            }
        }

        private static DateTime DateTime2(byte[] v, int scale, byte type)
        {
            int timeLength = type == 0x28 ? 0 : scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
            long units = 0;
            for (int i = timeLength - 1; i >= 0; i--) units = units << 8 | v[i];
            var time = TimeSpan.FromTicks(units * (long)Math.Pow(10, 7 - scale));
            if (type == 0x29) return DateTime.MinValue + time;
            return DateTime.MinValue.AddDays(v[timeLength] | v[timeLength + 1] << 8 | v[timeLength + 2] << 16) + time;
        }

        private static byte[] ReadPlp(BinaryReader r)
        {
            if (r.ReadUInt64() == ulong.MaxValue) return null;
            var data = new MemoryStream();
            for (int chunk; (chunk = r.ReadInt32()) != 0; )
            {
                data.Write(r.ReadBytes(chunk), 0, chunk);
            }
            return data.ToArray();
        }
    }
}
