/*
 * Command-line arguments for the tests pipeline. They name the build and assemblies to take tests
 * from, the extractor and filters to apply, and the source control root the results belong to.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.TestsPipeline
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class TestsPipelineArgs : BuildArgsAndInfo, ITestsPipelineArgs
    {
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        /// <summary>
        /// A long TeamCity build id, required.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies the TeamCity build id whose tests are extracted")]
        public long BuildId { get; set; }

        /// <summary>
        /// Usage shows the assemblies as a comma-separated list, for example a.dll,b.dll. Each is
        /// taken relative to the binaries folder.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "a.dll,b.dll")]
        [Description("Specifies the test assemblies, relative to the binaries folder")]
        public string[] TestAssemblies { get; set; }

        /// <summary>
        /// Usage lists Gate, Reservoir and Lagoon as the accepted values.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Gate|Reservoir|Lagoon")]
        public ExtractorType ExtractorType { get; set; }

        /// <summary>
        /// When given, each test is kept only if the part of its name before the last dot equals
        /// one of these names.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies the test classes to run (optional)")]
        public string[] TestClassNames { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies the test category to run (optional)")]
        public string TestCategory { get; set; }

        /// <summary>
        /// A bool that is false when not given.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True, Usage = "True|False")]
        public bool IgnoreMissingResultsFile { get; set; }

        /// <summary>
        /// Required, unlike the category and settings arguments around it.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies the TFS source control root the results are imported for")]
        public string TfsRoot { get; set; }

        /// <summary>
        /// Optional; it stays null when not given.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies the test settings file (optional)")]
        public string TestSettingsRoot { get; set; }
    }
}
