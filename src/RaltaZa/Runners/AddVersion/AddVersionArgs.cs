/*
 * Command-line arguments for adding a version to the versions global list, on top of the shared
 * build information inherited from BuildArgsAndInfo. BizArk binds name=value pairs to these
 * properties. Only Version is required. SolutionRoot and BuildFlavor are optional, so the paths
 * the base derives from them may rest on an absent root.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.AddVersion
{
    /// <summary>
    /// With '=' as the delimiter, arguments are written like Version=1.2.3.4.
    /// </summary>
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class AddVersionArgs : BuildArgsAndInfo, IAddVersionArgs
    {
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        /// <summary>
        /// Required, so parsing fails without it. Usage gives its form as four dotted parts, for
        /// example 1.2.3.4.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Major.Minor.Build.Revision")]
        [Description("Specifies the version to add to the versions global list")]
        public string Version { get; set; }

        /// <summary>
        /// Optional. It stays null when not given, and is passed on as is to the version updater.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies the text put before the version in the global list")]
        public string Prefix { get; set; }
    }
}
