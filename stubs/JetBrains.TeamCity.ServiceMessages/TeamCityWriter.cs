// Stand-in for JetBrains.TeamCity.ServiceMessages' writer: formats ##teamcity[...] lines with TeamCity's escaping.
using System.IO;
using System.Text;

namespace JetBrains.TeamCity.ServiceMessages.Write.Special
{
    public class TeamCityWriter : ITeamCityWriter
    {
        private readonly TextWriter m_Output;
        private readonly object m_Lock = new object();

        public TeamCityWriter(TextWriter output)
        {
            m_Output = output;
        }

        public void WriteBuildParameter(string parameterName, string parameterValue)
        {
            WriteMessage("setParameter", "name", parameterName, "value", parameterValue);
        }

        private void WriteMessage(string messageName, params string[] attributeNamesAndValues)
        {
            var line = new StringBuilder("##teamcity[").Append(messageName);
            for (var i = 0; i + 1 < attributeNamesAndValues.Length; i += 2)
            {
                line.Append(' ').Append(attributeNamesAndValues[i]).Append("='")
                    .Append(Escape(attributeNamesAndValues[i + 1])).Append('\'');
            }

            line.Append(']');

            lock (m_Lock)
            {
                m_Output.WriteLine(line.ToString());
                m_Output.Flush();
            }
        }

        private static string Escape(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            var escaped = new StringBuilder(value.Length);
            foreach (var character in value)
            {
                switch (character)
                {
                    case '|': escaped.Append("||"); break;
                    case '\'': escaped.Append("|'"); break;
                    case '\n': escaped.Append("|n"); break;
                    case '\r': escaped.Append("|r"); break;
                    case '[': escaped.Append("|["); break;
                    case ']': escaped.Append("|]"); break;
                    case '\u0085': escaped.Append("|x"); break;
                    case '\u2028': escaped.Append("|l"); break;
                    case '\u2029': escaped.Append("|p"); break;
                    default: escaped.Append(character); break;
                }
            }

            return escaped.ToString();
        }
    }
}
