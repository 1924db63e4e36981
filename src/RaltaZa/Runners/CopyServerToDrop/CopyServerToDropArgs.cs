/*
 * Command-line arguments for copying the server to the drop. They hold the target machine's
 * address and credentials, plus a required root and flavor from which the base derives DropRoot.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.CopyServerToDrop
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class CopyServerToDropArgs : BuildArgsAndInfo, ICopyServerToDropArgs
    {
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        /// <summary>
        /// Required, like the user name and password below. The parser rejects the command line if
        /// any of them is missing.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies the IP address of the target machine")]
        public string Ip_Vm { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies the user name on the target machine")]
        public string VmUser { get; set; }

        /// <summary>
        /// Given on the command line as a name=value pair, like the other arguments.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies the password on the target machine")]
        public string VmPassword { get; set; }
    }
}
