/*
 * Declares the third-party preparation options: the solution root and the build flavor. Both are
 * required, override the BuildArgsAndInfo members, and are given as name=value.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;

namespace RaltaZa.Runners.Prepare3rdParty
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class Prepare3RdPartyArgs : BuildArgsAndInfo,IPrepare3RdPartyArgs
    {
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "<SOLUTION_ROOT>")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }


        /// <summary>
        /// The usage text lists Debug and Release as the flavor values shown in help.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override ValraLor.Infrastructure.Common.CopyFiles.BuildFlavor BuildFlavor { get; set; }
    }
}
