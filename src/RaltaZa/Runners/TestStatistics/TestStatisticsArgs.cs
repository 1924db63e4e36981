/*
 * Describes the command-line arguments for the test-statistics runner, which BizArk's command-line
 * parser fills in from attributes. Every argument except Recipients is required, and all of them
 * are listed in the usage text. The solution root and build flavor override members of
 * BuildArgsAndInfo, so the parsed values land in those inherited slots.
 */
using BizArk.Core;
using BizArk.Core.CmdLine;
using System;
using System.ComponentModel;
using BizArk.Core.Extensions.StringExt;
using ValraLor.Infrastructure.Common.CopyFiles;
using RaltaZa.Helpers.MsTest;

namespace RaltaZa.Runners.TestStatistics
{
    /// <summary>
    /// Arguments are written as name=value, for example SolutionRoot=C:\src, because the assignment
    /// delimiter is '='.
    /// </summary>
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class TestStatisticsArgs : BuildArgsAndInfo, ITestStatisticsArgs
    {
        /// <summary>
        /// The Usage text sets the placeholder shown for this argument in the help output.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public override BuildFlavor BuildFlavor { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string[] Assemblies { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string Version { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string TfsRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public bool SendEmail { get; set; }

        /// <summary>
        /// This is the only argument not marked required. When it is left out, the array keeps its
        /// default of null rather than becoming empty.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string[] Recipients { get; set; }
    }
}
