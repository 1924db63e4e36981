/*
 * Command-line arguments for the test runner, parsed by BizArk CmdLine with '=' between name and
 * value, as in "buildflavor=debug". SolutionRoot, BuildFlavor and TfsRoot are required, and every
 * other option is optional. The runner passes these values straight to the test run, the database
 * cleanup scope and the MTM import.
 */
using System.ComponentModel;
using ValraLor.Infrastructure.Common.CopyFiles;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.Testegator;

namespace RaltaZa.Runners.WebTests
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    internal class TestegatorTestsArgs : BuildArgsAndInfo, ITestegatorTestsArgs
    {
        /// <summary>
        /// TestClassNames and TestAssemblies default to empty arrays, so leaving them out gives
        /// empty sets rather than null. TestNamespaces has no default and stays null when omitted.
        /// ChunkSize starts at 50.
        /// </summary>
        public TestegatorTestsArgs()
        {
            TestClassNames = new string[0];
            TestAssemblies = new string[0];
            ChunkSize = 50;
        }

        [Description("Specifies path to solution root")]
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "TFS_ROOT")]
        public string TfsRoot { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True, Usage = "Test_Configuration_Name")]
        public string TestConfigurationName { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string[] TestClassNames { get; set; }

        /// <summary>
        /// The runner passes this flag into the database cleanup scope it opens around the test
        /// run.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True, Usage = "DropDatabasesOnSuccess")]
        public bool DropDatabasesOnSuccess { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string[] TestNamespaces { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string[] TestAssemblies { get; set; }
        
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        [Description("Enables running tests marked with /category option of mstest. Reference https://msdn.microsoft.com/en-us/library/ms182489.aspx ")]
        public string TestCategory { get; set; }

        /// <summary>
        /// The runner hands this raw string to ISetEnvironmentVariableBlock.Parse before running
        /// the tests.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        [Description("Add the specified environment variables format: Key=value;Key2=value")]
        public string EnvironmentVariables { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public TestegatorTestType TestegatorTestType { get; set; }

        /// <summary>
        /// Passed to the run block unchanged; the value is not checked here, so zero or negative
        /// values reach it as given.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        [Description("Chunk size to execute tests by. Used only when test specified by TestegatorTestType")]
        public int ChunkSize { get; set; }

        /// <summary>
        /// Passed to the run block as its ignore-missing-results flag.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        [Description("If set to True, ignores missing test results file - .trx")]
        public bool IgnoreMissingResultsFile { get; set; }
    }
}
