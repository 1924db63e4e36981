/*
 * Command-line options for the bug-opener runner, '='-delimited, overriding only the inherited
 * solution root and build flavor.
 */
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class BugOpenerArgs : BuildArgsAndInfo, IBugOpenerArgs
    {
        public override string SolutionRoot { get; set; }

        public override BuildFlavor BuildFlavor { get; set; }
    }
}
