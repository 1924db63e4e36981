/*
 * Command-line arguments for VMware automation. They give the server, its credentials and the
 * virtual machine file. Mode decides whether the machine is reverted to a snapshot and powered on
 * again, or only powered off. SolutionRoot and BuildFlavor are optional here.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.VmWareAutomation
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class VmArgs : BuildArgsAndInfo, IVmArgs
    {
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies the VMware server (vCenter/ESX) host name")]
        public string VmHostName { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies the user name on the VMware server")]
        public string VmUsername { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies the password on the VMware server")]
        public string VmPassword { get; set; }

        /// <summary>
        /// Usage shows the datastore form, for example "[ds1] vms/agent.vmx".
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "[datastore] folder/machine.vmx")]
        [Description("Specifies the virtual machine file")]
        public string VmFileName { get; set; }

        /// <summary>
        /// Declared optional, so the parser accepts a Revert run without it.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies the snapshot to revert to (needed when Mode=Revert)")]
        public string VmSnapshotName { get; set; }

        /// <summary>
        /// A string whose presence, not its value, asks for the machine to be powered off and
        /// deleted at the end.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        [Description("When given, the virtual machine is powered off and deleted at the end")]
        public string DeleteVm { get; set; }

        /// <summary>
        /// Required. Usage lists Revert and Shutdown as the accepted values.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Revert|Shutdown")]
        [Description("Revert: power off, revert to VmSnapshotName and power on; Shutdown: power off")]
        public VmRunnerMode Mode { get; set; }
    }
}
