/*
 * Command-line arguments for the all-bugs runner, parsed by BizArk as Name=value pairs because the
 * assignment delimiter is set below. The solution root and build flavor overrides put the
 * required-argument attributes on members inherited from the base class. The mail switch is
 * required, and the admin cc addresses are optional.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.AllBugs
{
	[CmdLineOptions(AssignmentDelimiter = '=')]
	public class AllBugsArgs : BuildArgsAndInfo, IAllBugsArgs
	{
		private string m_SolutionRoot;
		private BuildFlavor m_BuildFlavor;
		private string m_AdminEmails;
		private bool m_SendMail;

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

		/// <summary>
		/// Stays null when the argument is not given on the command line.
		/// </summary>
		[CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
		[Description("Specifies email addresses if you want admins to get alerts too as cc")]
		public string AdminEmails
		{
			get { return m_AdminEmails; }
			set { m_AdminEmails = value; }
		}

		[CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
		public bool SendMail
		{
			get { return m_SendMail; }
			set { m_SendMail = value; }
		}
	}
}
