/*
 * Declares the command-line options for a custom test run. The required options are the solution
 * root, build flavor, a TFS root and one or more test projects. The optional ones are test method
 * names and a test category, and both stay null when they are not given. PathToVersionAssembly is
 * derived rather than parsed: it locates the assembly whose file version the custom-tests runner
 * stamps on the results it stores.
 */
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;
using System.ComponentModel;
using System.IO;

namespace RaltaZa.Runners.CustomTests
{
    [CmdLineOptions(AssignmentDelimiter = BasicArgs.AssignmentDelimiter)]
    public class CustomTestsArgs : BuildArgsAndInfo, ICustomTestsArgs
    {
        private string m_SolutionRoot;
        private BuildFlavor m_BuildFlavor;
        private string m_TfsRoot;
        /// <summary>
        /// Backs TestProjects, which the runner hands to the custom tests block together with
        /// TestMethod and TestCategory.
        /// </summary>
        private string[] m_TestProjects;
        private string[] m_TestsMethod;
        private string m_TestCategory;

        [Description("Specifies path to solution root")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        public override string SolutionRoot
        {
            get { return m_SolutionRoot; }
            set { m_SolutionRoot = value; }
        }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor
        {
            get { return m_BuildFlavor; }
            set { m_BuildFlavor = value; }
        }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "TFS_ROOT")]
        public string TfsRoot
        {
            get { return m_TfsRoot; }
            set { m_TfsRoot = value; }
        }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "TestProjects")]
        public string[] TestProjects
        {
            get { return m_TestProjects; }
            set { m_TestProjects = value; }
        }

        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "TestMethod")]
        public string[] TestMethod
        {
            get { return m_TestsMethod; }
            set { m_TestsMethod = value; }
        }

        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "TestCategory")]
        public string TestCategory
        {
            get { return m_TestCategory; }
            set { m_TestCategory = value; }
        }

        /// <summary>
        /// Adds a fixed file name to the inherited BinariesRoot. For example, a BinariesRoot of
        /// C:\bin gives C:\bin\ValraLor.Infrastructure.Common.dll.
        /// </summary>
        public string PathToVersionAssembly
        {
            get { return Path.Combine(BinariesRoot, "ValraLor.Infrastructure.Common.dll"); }
        }
    }
}
