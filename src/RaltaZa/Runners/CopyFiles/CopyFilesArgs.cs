/*
 * Holds the command-line options for the copy-files run, given as name=value pairs. All five
 * declared options are required. SolutionRoot and BuildFlavor override members of the
 * BuildArgsAndInfo base.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.CopyFiles
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class CopyFilesArgs : BuildArgsAndInfo, ICopyFilesArgs
    {
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "<SOLUTION_ROOT>")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }


        /// <summary>
        /// The usage text lists the two flavor values shown in help. The property type is the
        /// CopyFiles BuildFlavor enum.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override ValraLor.Infrastructure.Common.CopyFiles.BuildFlavor BuildFlavor { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string TargetPath { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string CopyFilesXmlPath { get; set; }

        /// <summary>
        /// BrandName comes from the ConfigWizard namespace. CopyFilesRunner reads it through
        /// ICopyFilesArgs and passes it unchanged to the copy step.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public BrandName BrandName { get; set; }
    }
}
