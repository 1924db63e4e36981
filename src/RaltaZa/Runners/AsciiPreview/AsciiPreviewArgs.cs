namespace RaltaZa.Runners.AsciiPreview
{
    using System.ComponentModel;

    using BizArk.Core.CmdLine;

    using ValraLor.Infrastructure.Common.CopyFiles;

    /// <summary>
    /// Arguments class for <see cref="AsciiPreviewRunner"/>.
    /// </summary>
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class AsciiPreviewArgs : BuildArgsAndInfo, IAsciiPreviewArgs
    {
        /// <summary>
        /// Specifies path to solution root
        /// </summary>
        [CmdLineArg(ShowInUsage = BizArk.Core.DefaultBoolean.True, Required = false, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        /// <summary>
        /// Specifies the build flavor
        /// </summary>
        [CmdLineArg(ShowInUsage = BizArk.Core.DefaultBoolean.True, Required = false, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        /// <summary>
        /// Gets the name of the build (the root folder in target folder)
        /// </summary>
        public override string BuildName
        {
            get
            {
                // Constant, so every run uses the same root folder whatever AsciiName or
                // BuildFlavor were given; changing this string moves that folder.
                return "AsciiPreview";
            }
        }

        /// <summary>
        /// Gets or sets the ascii name.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string AsciiName { get; set; }
    }
}
