/*
 * Command-line arguments for the VM preparation runner, parsed with '=' assignment. Host, user,
 * password, VM name and snapshot name are required, while NewVmName and DeleteVm are optional. The
 * runner chooses between revert, clone and delete only by whether those two optional values are
 * empty.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.PrepareVm
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class PrepareVmArgs : BuildArgsAndInfo , IPrepareVmArgs
    {
        #region Properties
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT"),
        Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        [Description("Specifies Username of PrepareVm")]
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "UserName")]
        public string User { get; set; }

        [Description("Specifies Password of PrepareVm")]
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Password")]
        public string Password { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "VmName")]
        [Description("Specifies Virtual Machine Name")] 
        public string VmName { get; set; }

        [Description("Specifies Ip Address of PrepareVm")]
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string HostName { get; set; }

        /// <summary>
        /// Used as the target when reverting and as the source snapshot when cloning.
        /// </summary>
        [Description("Specifies SnapShot Name of the Vm")]
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string SnapshotName { get; set; }

        /// <summary>
        /// When set, the runner clones the VM instead of reverting it.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies new VM name to be cloned")] 
        public string NewVmName { get; set; }

        /// <summary>
        /// Any non-empty value asks for VmName to be deleted after the revert or clone, since the
        /// runner checks only whether the value is empty.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies new VM name to be cloned")] 
        public string DeleteVm { get; set; }
        #endregion
    }
}
