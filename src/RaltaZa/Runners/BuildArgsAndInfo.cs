/*
 * Derives every build path from two inputs, SolutionRoot and BuildFlavor. Subclasses override
 * those two only to attach their own command-line attributes, and every path below follows from
 * them.
 */
using System.ComponentModel;
using System.IO;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners
{
    /// <summary>
    /// Base of every runner's arguments: the build information that the blocks read, worked out from the solution root and the flavor.
    /// </summary>
    [CmdLineOptions(AssignmentDelimiter = BasicArgs.AssignmentDelimiter)]
    public abstract class BuildArgsAndInfo : CmdLineObject, IBuildInfo
    {
        private bool m_IsTeamCity;
        /// <summary>
        /// Verbosity is Max when the argument is not given.
        /// </summary>
        private BuildVerbosity m_Verbosity = BuildVerbosity.Max;

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.False)]
        [Description("Specifies whether is executed from TeamCity or not")]
        public bool IsTeamCity
        {
            get { return m_IsTeamCity; }
            set { m_IsTeamCity = value; }
        }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.False, Usage = "Min|Normal|Max")]
        public BuildVerbosity Verbosity
        {
            get { return m_Verbosity; }
            set { m_Verbosity = value; }
        }

        /// <summary>
        /// Virtual so each runner's arguments can mark it required or optional.
        /// </summary>
        public virtual string SolutionRoot { get; set; }

        public virtual BuildFlavor BuildFlavor { get; set; }

        public virtual string BuildName { get; set; }

        public virtual string Platform
        {
            // Fixed value, virtual so a subclass can change it.
            get { return "Any CPU"; }
        }

        public virtual string BinariesWithoutFlavorRoot
        {
            // A null root is treated as empty, so the result is then the relative path "Binaries"
            // and no exception is thrown.
            get { return Path.Combine(SolutionRoot ?? string.Empty, "Binaries"); }
        }

        public virtual string BinariesRoot
        {
            // Example: root C:\src with Release gives C:\src\Binaries\Release.
            get { return Path.Combine(BinariesWithoutFlavorRoot, BuildFlavor.ToString()); }
        }

        public virtual string DropRoot
        {
            // From the example above this gives C:\src\Binaries\Release\Drop.
            get { return Path.Combine(BinariesRoot, "Drop"); }
        }

        public virtual string MsiRoot
        {
            // From the example above this gives C:\src\Binaries\Release\Setup\Msi.
            get { return Path.Combine(BinariesRoot, "Setup", "Msi"); }
        }

        public virtual string MspRoot
        {
            get { return Path.Combine(BinariesRoot, "Setup", "Msp"); }
        }

        public virtual string BuildInfoCsPath
        {
            // Uses the same null-root fallback as the binaries path.
            get { return Path.Combine(SolutionRoot ?? string.Empty, "BuildInfo.cs"); }
        }

        public virtual string[] AllVersionFiles
        {
            // A new one-element array is built on each read, so callers changing it do not affect
            // later reads.
            get { return new[] { BuildInfoCsPath }; }
        }
    }
}
