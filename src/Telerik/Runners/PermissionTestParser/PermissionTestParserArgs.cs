using BizArk.Core.CmdLine;
using QualiSystems.Infrastructure.Common.CopyFiles;
using System.ComponentModel;
using System.IO;

namespace RaltaZa.Runners.PermissionTestParser
{
    [CmdLineOptions(ArgumentPrefix = "/", WaitArgName = "Wait", AssignmentDelimiter = '=')]
    public class PermissionTestParserArgs : BuildArgsAndInfo, IPermissionTestParserArgs
    {
        [CmdLineArg]
        public bool Wait { get; set; }

        [CmdLineArg(Alias = "debug", ShowInUsage = true)]
        public bool IsDebug { get; set; }

        [CmdLineArg(Alias = "path", ShowInUsage = true, Required = true)]
        [Description("Path to results file of permisisons tests")]
        public string ArtifactPermissionPath { get; set; }


        [CmdLineArg(Required = true, ShowInUsage = true, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = true, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }


        [CmdLineArg(Required = false, ShowInUsage = true)]
        [Description("ChangeSet Number on Teamcity")]
        public string Version { get; set; }

        protected override string[] Validate()
        {
            if (!File.Exists(ArtifactPermissionPath))
                return new[] { string.Format("File {0} does not exist.", ArtifactPermissionPath) };

            return base.Validate();
        }
    }
}
