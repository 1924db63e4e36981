/*
 * Declares the command-line options for a parallel build. The required options are the solution
 * root, the solution, a catalog and the build flavor. The optional one is a core count, which
 * stays 0 when it is not given, and the option's description says 0 means use all cores. BuildName
 * is fixed to "ParallelBuild" instead of being read from the command line. The options parse with
 * the shared '=' delimiter.
 */
using System.ComponentModel;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;
using ValraLor.Infrastructure.Common.Helpers;

namespace RaltaZa.Runners.ParallelBuild
{
    [CmdLineOptions(AssignmentDelimiter = BasicArgs.AssignmentDelimiter)]
    public class ParallelBuildArgs : BuildArgsAndInfo, IParallelBuildArgs
    {
        private string m_SolutionRoot;
        private string m_Solution;
        private string m_Catalog;

        /// <summary>
        /// An int, so an unset Cores option reads as 0.
        /// </summary>
        private int m_Cores;

        private BuildFlavor m_BuildFlavor;

        [Description("Specifies path to solution root")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        public override string SolutionRoot
        {
            get { return m_SolutionRoot; }
            set { m_SolutionRoot = value; }
        }

        [Description("Specifies path to solution to build")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string Solution
        {
            get { return m_Solution; }
            set { m_Solution = value; }
        }

        [Description("Specifies path to catalog solution")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string Catalog
        {
            get { return m_Catalog; }
            set { m_Catalog = value; }
        }

        [Description("Number of processors cores (specify 0 to use all)")]
        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public int Cores
        {
            get { return m_Cores; }
            set { m_Cores = value; }
        }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor
        {
            get { return m_BuildFlavor; }
            set { m_BuildFlavor = value; }
        }

        /// <summary>
        /// A constant override with no CmdLineArg attribute, so no argument can change it.
        /// </summary>
        public override string BuildName
        {
            get { return "ParallelBuild"; }
        }
    }
}
