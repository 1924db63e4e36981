/*
 * Command-line arguments for the push runner, parsed with '=' assignment. They include a required
 * FilePath, plus a solution root and flavor that can be set but carry no command-line attributes.
 */
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.PitcherPush
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class PitcherPushArgs : BuildArgsAndInfo, IPitcherPushArgs
    {
        #region Properties

        public override string SolutionRoot { get; set; }

        public override BuildFlavor BuildFlavor { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string FilePath { get; set; }

        #endregion
    }
}
