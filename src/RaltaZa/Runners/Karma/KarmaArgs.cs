/*
 * Command-line arguments for running Karma: a required solution root and a required configuration
 * file relative to it.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.Karma
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class KarmaArgs : BuildArgsAndInfo, IKarmaArgs
    {
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        /// <summary>
        /// For example, tests\karma.conf.js under C:\src resolves to C:\src\tests\karma.conf.js.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "karma.conf.js")]
        [Description("Specifies the karma configuration file, relative to the solution root")]
        public string ConfiguraionFile { get; set; }
    }
}
