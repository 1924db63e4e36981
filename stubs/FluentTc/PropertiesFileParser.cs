// Stand-in for FluentTc's properties file parser: reads a Java .properties file (comments, key=value / key:value / key value, escapes, continued lines).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace FluentTc
{
    internal static class PropertiesFileParser
    {
        public static IDictionary<string, string> Parse(string path)
        {
            var properties = new Dictionary<string, string>();
            var lines = File.ReadAllLines(path, Encoding.GetEncoding("ISO-8859-1"));
            for (var i = 0; i < lines.Length; i++)
            {
                var line = lines[i].TrimStart(' ', '\t', '\f');
                if (line.Length == 0 || line[0] == '#' || line[0] == '!')
                {
                    continue;
                }

                while (EndsWithContinuation(line) && i + 1 < lines.Length)
                {
                    line = line.Substring(0, line.Length - 1) + lines[++i].TrimStart(' ', '\t', '\f');
                }

                var keyEnd = 0;
                while (keyEnd < line.Length && " \t\f=:".IndexOf(line[keyEnd]) < 0)
                {
                    keyEnd += line[keyEnd] == '\\' ? 2 : 1;
                }

                keyEnd = System.Math.Min(keyEnd, line.Length);
                var valueStart = keyEnd;
                while (valueStart < line.Length && " \t\f".IndexOf(line[valueStart]) >= 0)
                {
                    valueStart++;
                }

                if (valueStart < line.Length && (line[valueStart] == '=' || line[valueStart] == ':'))
                {
                    valueStart++;
                    while (valueStart < line.Length && " \t\f".IndexOf(line[valueStart]) >= 0)
                    {
                        valueStart++;
                    }
                }

                properties[Unescape(line.Substring(0, keyEnd))] = Unescape(line.Substring(valueStart));
            }

            return properties;
        }

        private static bool EndsWithContinuation(string line)
        {
            var backslashes = 0;
            for (var i = line.Length - 1; i >= 0 && line[i] == '\\'; i--)
            {
                backslashes++;
            }

            return backslashes % 2 == 1;
        }

        private static string Unescape(string text)
        {
            var builder = new StringBuilder(text.Length);
            for (var i = 0; i < text.Length; i++)
            {
                if (text[i] != '\\' || i + 1 == text.Length)
                {
                    builder.Append(text[i]);
                    continue;
                }

                var c = text[++i];
                if (c == 'u' && i + 4 < text.Length)
                {
                    builder.Append((char)int.Parse(text.Substring(i + 1, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                    i += 4;
                }
                else
                {
                    builder.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c == 'f' ? '\f' : c);
                }
            }

            return builder.ToString();
        }
    }
}
