/*
 * Command-line arguments for the GetGood runner, parsed by BizArk with '=' between option name and
 * value; every option is marked required, so parsing fails when any of them is missing.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.GetGood
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class GetGoodArgs : BuildArgsAndInfo, IGetGoodArgs
    {
        /// <summary>
        /// Overrides the base solution root and build flavor so both become required command-line
        /// options.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        /// <summary>
        /// The usage text lists Debug|Release as the accepted flavor values.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string User { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string Password { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string BuildConfigId { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public BuildKind BuildKind { get; set; }
    }
}
