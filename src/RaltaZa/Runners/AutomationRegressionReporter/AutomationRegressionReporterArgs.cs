/*
 * Command-line arguments for the automation regression reporter, parsed by BizArk as Name=value
 * pairs. All four options are required. They are the solution root, where the runner writes
 * Changes.csv, the build flavor, the test assembly name that the runner joins to the inherited
 * BinariesRoot, and whether to write and publish the summary CSV.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;
using ValraLor.Infrastructure.Common.Helpers;

namespace RaltaZa.Runners.AutomationRegressionReporter
{
	[CmdLineOptions(AssignmentDelimiter = '=')]
	public class AutomationRegressionReporterArgs : BuildArgsAndInfo, IAutomationRegressionReporterArgs
	{
		private string m_SolutionRoot;
		private BuildFlavor m_BuildFlavor;
		private string m_TestAssemblie;
		private bool m_SummaryCSV;

		[Description("Specifies path to solution root")]
		[CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
		public override string SolutionRoot
		{
			get { return m_SolutionRoot; }
			set { m_SolutionRoot = value; }
		}

		[CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
		public override BuildFlavor BuildFlavor
		{
			get { return m_BuildFlavor; }
			set { m_BuildFlavor = value; }
		}
		
		[CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
		public string TestAssemblie
		{
			get { return m_TestAssemblie; }
			set { m_TestAssemblie = value; }
		}

		/// <summary>
		/// When false, the runner stops after storing the results and writes no CSV.
		/// </summary>
		[CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
		public bool SummaryCSV
		{
			get { return m_SummaryCSV; }
			set { m_SummaryCSV = value; }
		}
	}
}
