namespace RaltaZa.Runners.InstallationFlow
{
    using System.ComponentModel;

    using BizArk.Core.CmdLine;

    using ValraLor.Infrastructure.Common.CopyFiles;

    /// <summary>
    /// InstallationFlowArgs : define Vm and vSphere server data
    /// </summary>
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class InstallationFlowArgs : BuildArgsAndInfo, IInstallationFlowArgs
    {
        #region Public Properties
        /// <summary>
        /// Specifies path to solution root
        /// </summary>
        /// <remarks>solutionRootCommandLine</remarks>
        [CmdLineArg(ShowInUsage = BizArk.Core.DefaultBoolean.True, Required = false)]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        /// <summary>
        /// Optional like SolutionRoot; when omitted the property keeps the enum's default value,
        /// since nothing here sets one. Unlike FastQsConfigArgs, vmName here is the bare VM name
        /// and vmFilename carries the full path, so the same values cannot be passed to both
        /// runners unchanged.
        /// </summary>
        [CmdLineArg(ShowInUsage = BizArk.Core.DefaultBoolean.True, Required = false)]
        public override BuildFlavor BuildFlavor { get; set; }

        /// <summary>
        /// Specifies Vcenter ip
        /// </summary>
        /// <remarks>hostName</remarks>
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        [Description("Specifies Ip Vcenter")]
        public string hostName { get; set; }

        /// <summary>
        /// Specifies Vcenter username
        /// </summary>
        /// <remarks>userName</remarks>
        [Description("Specifies username Vcenter")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string userName { get; set; }

        /// <summary>
        /// Specifies Vcenter password
        /// </summary>
        /// <remarks>password</remarks>
        [Description("Specifies password Vcenter")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string password { get; set; }

        /// <summary>
        /// Specifies Virtual machine name
        /// </summary>
        /// <remarks>vmName</remarks>
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        [Description("Specifies Vm name (not full path)")]
        public string vmName { get; set; }

        /// <summary>
        /// Specifies User of virtual machine
        /// </summary>
        /// <remarks>VmUser</remarks>
        [Description("Specifies User of virtual machine")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string VmUser { get; set; }

        /// <summary>
        /// Specifies Virtual Machine password
        /// </summary>
        /// <remarks>VmPassword</remarks>
        [Description("Specifies Password of virtual machine")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string VmPassword { get; set; }

        /// <summary>
        /// Specifies Virtual machine IP
        /// </summary>
        /// <remarks>IP_Vm</remarks>
        [Description("Specifies Ip Of virtual Machine")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string Ip_Vm { get; set; }

        /// <summary>
        /// Specifies full path of the virtual machine
        /// </summary>
        /// <remarks>vmFilename</remarks>
        [Description("Specifies full path Vm")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string vmFilename { get; set; }

        /// <summary>
        /// Specifies snapshot name of the virtual machine
        /// </summary>
        /// <remarks>vmSnapshotName</remarks>
        [Description("Specifies Snapshot name of virtual machine")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string vmSnapshotName { get; set; }

        /// <summary>
        /// Specifies location of the suite to install
        /// </summary>
        /// <remarks>SuiteLocation</remarks>
        [Description("Specifies Snapshot name of virtual machine")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string SuiteLocation { get; set; }
        #endregion
    }
}
