/*
 * Command-line options for copying everything to the drop, parsed as name=value pairs: a required
 * solution root and build flavor, and an optional CleanDropBeforeCopy switch that stays false when
 * omitted.
 */
using System.ComponentModel;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.CopyEverything
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class CopyEverythingArgs : BuildArgsAndInfo, ICopyEverythingArgs
    {
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "<SOLUTION_ROOT>")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }


        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public bool CleanDropBeforeCopy { get; set; }

    }
}
