/*
 * Declares three required command-line options, each shown in usage, which BizArk parses with =
 * between name and value; two of them override members of the inherited build arguments.
 */
using System.ComponentModel;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.TfsDriverVersion
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class TfsDriverVersionArgs : BuildArgsAndInfo, ITfsDriverVersionArgs
    {
        [CmdLineArg(Required = true,ShowInUsage = BizArk.Core.DefaultBoolean.True,Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        /// <summary>
        /// The usage text lists Debug or Release as the accepted values.
        /// </summary>
        [CmdLineArg(Required = true,ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string ChangedFilesFilePath { get; set; }


    }
}
