/*
 * Declares the command-line options for pinning and optionally tagging a TeamCity build. User,
 * password and numeric build id are required, and the tag is optional. The inherited SolutionRoot
 * and BuildFlavor have no meaning for this run. They return fixed values and reject assignment, so
 * code reading them through the base type still gets a value while any attempt to set them fails.
 */
using System.ComponentModel;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.PinBuild
{
    [CmdLineOptions(AssignmentDelimiter = BasicArgs.AssignmentDelimiter)]
    public class PinBuildArgs : BuildArgsAndInfo, IPinBuildArgs
    {
        private string m_User;
        private string m_Password;
        /// <summary>
        /// A long, so a build id must parse as a whole number to be accepted.
        /// </summary>
        private long m_BuildId;
        private string m_Tag;

        [Description("Specifies TeamCity user, identical to domain user acoount without the domain name")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string User
        {
            get { return m_User; }
            set { m_User = value; }
        }

        [Description("Specifies TeamCity password, identical to domain password")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }

        [Description("Specifies TeamCity unique numeric build id of the build to pin")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public long BuildId
        {
            get { return m_BuildId; }
            set { m_BuildId = value; }
        }

        [Description("Specifies TeamCity tag to mark the build with")]
        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        /// <summary>
        /// Always returns this fixed text, and the setter throws InvalidOperationException on any
        /// assignment.
        /// </summary>
        public override string SolutionRoot
        {
            get { return "PinBuildSolutionRoot"; }
            set { throw new System.InvalidOperationException(); }
        }

        /// <summary>
        /// Always Debug, and the setter throws on any assignment.
        /// </summary>
        public override BuildFlavor BuildFlavor
        {
            get { return BuildFlavor.Debug; }
            set { throw new System.InvalidOperationException(); }
        }
    }
}
