/*
 * Holds the command-line options shared by every run and parsed by BizArk's CmdLineObject. The
 * options are the required runner type plus optional flags for TeamCity and debugging. The '='
 * delimiter is exposed as an internal constant, and the other argument classes reuse it in their
 * own CmdLineOptions attributes, so all of them parse name=value pairs the same way.
 */
using System.ComponentModel;
using BizArk.Core.CmdLine;

namespace RaltaZa.Runners
{
    [CmdLineOptions(AssignmentDelimiter = AssignmentDelimiter)]
    public class BasicArgs : CmdLineObject
    {
        /// <summary>
        /// Must be a compile-time constant because attribute arguments here and in the other
        /// argument classes refer to it.
        /// </summary>
        internal const char AssignmentDelimiter = '=';
        private RunnerType m_RunnerType;
        private bool m_IsTeamCity;
        private bool m_DebugMode;
        private bool m_Debug;

        /// <summary>
        /// Required, so parsing fails when no runner type is given.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public RunnerType RunnerType
        {
            get { return m_RunnerType; }
            set { m_RunnerType = value; }
        }

        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "True|False")]
        [Description("Specifies whether is executed from TeamCity or not")]
        public bool IsTeamCity
        {
            get { return m_IsTeamCity; }
            set { m_IsTeamCity = value; }
        }

        /// <summary>
        /// DebugMode and Debug are separate options with the same description, and each sets only
        /// its own field.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "<True|False>")]
        [Description("Launches Visual Studio debugger if true")]
        public bool DebugMode
        {
            get { return m_DebugMode; }
            set { m_DebugMode = value; }
        }

        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "<True|False>")]
        [Description("Launches Visual Studio debugger if true")]
        public bool Debug
        {
            get { return m_Debug; }
            set { m_Debug = value; }
        }
    }
}
