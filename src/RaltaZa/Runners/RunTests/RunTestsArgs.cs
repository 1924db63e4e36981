/*
 * Declares the test-run options. Only the solution root and build flavor are required. The
 * constructor gives the three array filters empty arrays and sets the test type to None, so an
 * omitted filter arrives as an empty array rather than null.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.Testegator;

namespace RaltaZa.Runners.RunTests
{
    /// <summary>
    /// Internal, so code outside its assembly reaches these options only through IRunTestsArgs.
    /// </summary>
    [CmdLineOptions(AssignmentDelimiter = '=')]
    internal class RunTestsArgs : BuildArgsAndInfo, IRunTestsArgs
    {
 
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }


        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override ValraLor.Infrastructure.Common.CopyFiles.BuildFlavor BuildFlavor { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True, Usage = "Test_Configuration_Name")]
        public string TestConfigurationName { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string[] TestClassNames { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string[] TestNamespaces { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string[] TestAssemblies { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string TestCategory { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public TestegatorTestType TestegatorTestType { get; set; }
        
        /// <summary>
        /// When omitted, this stays at 0, the int default. The description ties it to runs selected
        /// by TestegatorTestType.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        [Description("Chunk size to execute tests by. Used only when test specified by TestegatorTestType")]
        public int ChunkSize { get; set; }

        /// <summary>
        /// False by default, so by default a missing .trx results file is not ignored.
        /// </summary>
        [Description("If set to True, ignores missing test results file - .trx")]
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public bool IgnoreMissingResultsFile { get; set; }

        /// <summary>
        /// Kept as raw text such as "A=1;B=2". RunTestsRunner turns it into the block's form
        /// through ISetEnvironmentVariableBlock.Parse.
        /// </summary>
        [CmdLineArg(Required = false,ShowInUsage = DefaultBoolean.True)]
        [Description("Add the specified environment variables format: Key=value;Key2=value")]
        public string EnvironmentVariables { get; set; }
        
        /// <summary>
        /// Runs before any option value can be assigned to the instance, so these are the values
        /// left for options that are never set.
        /// </summary>
        public RunTestsArgs()
        {
            TestClassNames = new string[0];
            TestNamespaces = new string[0];
            TestAssemblies = new string[0];
            TestegatorTestType = TestegatorTestType.None;
        }
       
    }
}
