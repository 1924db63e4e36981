/*
 * Command-line arguments for the build analyzer runner, parsed by BizArk as Name=value pairs. The
 * solution root, the build flavor and the id of the failing build are required. IsStable is
 * optional and stays false when omitted. The runner passes these values, with the inherited
 * BinariesRoot, to the analyzer block.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.BuildAnalyzer
{
	[CmdLineOptions( AssignmentDelimiter = '=')]
	public class BuildAnalyzerArgs : BuildArgsAndInfo, IBuildAnalyzerArgs
	{
		private string m_SolutionRoot;
		private BuildFlavor m_BuildFlavor;
		private long m_FailingBuildId;
		private bool m_IsStable;

		[Description("Specifies path to solution root")]
		[CmdLineArg( Required = true, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
		public override string SolutionRoot
		{
			get { return m_SolutionRoot; }
			set { m_SolutionRoot = value; }
		}

		[CmdLineArg( Required = true, ShowInUsage = DefaultBoolean.True)]
		public override BuildFlavor BuildFlavor
		{
			get { return m_BuildFlavor; }
			set { m_BuildFlavor = value; }
		}

		[CmdLineArg( Required = true, ShowInUsage = DefaultBoolean.True)]
		public long FailingBuildId
		{
			get { return m_FailingBuildId; }
			set { m_FailingBuildId = value; }
		}

		[CmdLineArg( Required = false, ShowInUsage = DefaultBoolean.True)]
		public bool IsStable
		{
			get { return m_IsStable; }
			set { m_IsStable = value; }
		}
	}
}
