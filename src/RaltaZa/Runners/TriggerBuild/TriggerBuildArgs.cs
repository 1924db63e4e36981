/*
 * Command-line arguments for the trigger-build runner; its three options are optional here, and
 * TriggerBuildRunner itself requires a build configuration id or a project id.
 */
using System;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.TriggerBuild
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class TriggerBuildArgs : BuildArgsAndInfo, ITriggerBuildArgs
    {
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string BuildConfigId { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string ProjectId { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string AgentName { get; set; }

        /// <summary>
        /// Solution root and build flavor are fixed, returning a constant string and Debug, and
        /// have no CmdLineArg attributes; their setters throw InvalidOperationException, so any
        /// assignment fails.
        /// </summary>
        public override string SolutionRoot
        {
            get { return "TriggerBuildSolutionRoot"; }
            set { throw new InvalidOperationException(); }
        }

        public override BuildFlavor BuildFlavor
        {
            get { return global::ValraLor.Infrastructure.Common.CopyFiles.BuildFlavor.Debug; }
            set { throw new InvalidOperationException(); }
        }
    }
}
