/*
 * Command-line options for the folder-archiving runner, parsed with BizArk using '=' between name
 * and value, for example SourceFolders=A;B. All four options are marked required and appear in the
 * usage text.
 */
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;
using System.ComponentModel;

// ReSharper disable once CheckNamespace

namespace RaltaZa.Runners.ArchiveFolder
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class ArchiveFolderArgs : BuildArgsAndInfo, IArchiveFolderArgs
    {

        [Description("Specifies path to solution root")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        /// <summary>
        /// A single semicolon-separated string. The runner treats an entry ending in '*' as the
        /// subfolders found under the path before the star, not as a folder of its own.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "Folder1;Folder2;Folder3")]
        public string SourceFolders { get; set; }

        /// <summary>
        /// Every source folder is archived into this one root.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string TargetRootFolder { get; set; }
    }
}
