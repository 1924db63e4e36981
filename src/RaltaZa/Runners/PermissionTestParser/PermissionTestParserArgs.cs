/*
 * Defines and checks the permission-test parser's command-line options: the results file, the
 * solution root and build flavor, and an optional change-set number that is later written with
 * every result.
 */
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;
using System.ComponentModel;
using System.IO;

namespace RaltaZa.Runners.PermissionTestParser
{
    /// <summary>
    /// Options use a slash prefix and an equals sign, for example /path=results.zip.
    /// </summary>
    [CmdLineOptions(ArgumentPrefix = "/", WaitArgName = "Wait", AssignmentDelimiter = '=')]
    public class PermissionTestParserArgs : BuildArgsAndInfo, IPermissionTestParserArgs
    {
        [CmdLineArg]
        public bool Wait { get; set; }

        [CmdLineArg(Alias = "debug", ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public bool IsDebug { get; set; }

        [CmdLineArg(Alias = "path", ShowInUsage = BizArk.Core.DefaultBoolean.True, Required = true)]
        [Description("Path to results file of permisisons tests")]
        public string ArtifactPermissionPath { get; set; }


        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }


        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        [Description("ChangeSet Number on Teamcity")]
        public string Version { get; set; }

        /// <summary>
        /// A missing results file short-circuits: only that one message is returned and the base
        /// checks do not run. Otherwise the base result decides.
        /// </summary>
        protected override string[] Validate()
        {
            if (!File.Exists(ArtifactPermissionPath))
                return new[] { string.Format("File {0} does not exist.", ArtifactPermissionPath) };

            return base.Validate();
        }
    }
}
