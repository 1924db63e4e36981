/*
 * Command-line options for the continuous-integration build, parsed as name=value pairs. Besides
 * the required root, flavor, version, hotfix and changeset, it exposes fixed values: the suite
 * brand list, a source path on a network share, the build name and the solutions to compile.
 */
using System.ComponentModel;
using System.IO;
using BizArk.Core.CmdLine;
using RaltaZa.Runners.Suite;
using ValraLor.Infrastructure.Common.ConfigWizard;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.Ci
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class CiArgs : BuildArgsAndInfo, ICiArgs
    {
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        [Description("Specifies build version")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "VERSION")]
        public string Version { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public int Hotfix { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public int Changeset { get; set; }

        /// <summary>
        /// Optional, so it stays false unless given.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "True|False")]
        public bool IsEscrow { get; set; }

        /// <summary>
        /// Reuses the brand list defined on SuiteArgs instead of keeping its own.
        /// </summary>
        public BrandName[] Brands
        {
            get { return SuiteArgs.SuiteBrandNames; }
        }

        public string SourceSuitePath
        {
            get { return @"\\buildnas.example\Versions\Suite"; }
        }

        public override string BuildName
        {
            get { return "Ci"; }
        }

        /// <summary>
        /// Rebuilt on each access from SolutionRoot as five solutions in fixed order. With
        /// SolutionRoot "C:\src", the first is "C:\src\Build\BuildElementals.sln".
        /// </summary>
        public string[] SolutionsToBuild
        {	
            get
            {
                return new[]
                {
                   Path.Combine(SolutionRoot, "Build", "BuildElementals.sln"),
                   Path.Combine(SolutionRoot, "Build", "Build.sln"),
                   Path.Combine(SolutionRoot, "Build", "BuildMinions.sln"),
                   Path.Combine(SolutionRoot, "Testing", "Testing.sln"),
                   Path.Combine(SolutionRoot, "Testing", "Shells", "ShellsTesting.sln"),
                };
            }
        }                    
    }
}
