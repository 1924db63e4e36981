using System.Text.RegularExpressions;

namespace RaltaZa.Helpers.Vm
{
    /// <summary>
    /// A value for a script parameter on powershell's command line: a PowerShell single-quoted literal (its quotes doubled)
    /// in double quotes for the Windows command line, so that spaces, quotes, semicolons or $ reach the script as they are.
    /// </summary>
    public static class PowerShellArgument
    {
        public static string Quote(string value)
        {
            // Typographic single quotes also end a PowerShell literal, so they are doubled too:
            // it's becomes 'it''s'.
            var literal = "'" + Regex.Replace(value, "['\u2018\u2019\u201A\u201B]", "$0$0") + "'";
            // Windows command-line rule: a"b becomes "'a\"b'".
            return "\"" + Regex.Replace(literal, @"(\\*)""", @"$1$1\""") + "\"";
        }
    }
}
