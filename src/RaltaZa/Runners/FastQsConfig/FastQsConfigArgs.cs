namespace RaltaZa.Runners.FastQsConfig
{
    using System.ComponentModel;

    using BizArk.Core.CmdLine;

    using ValraLor.Infrastructure.Common.CopyFiles;

    using RaltaZa.Runners.InstallationFlow;

    /// <summary>
    /// FastQsConfigArgs : define Vm and vSphere server data
    /// </summary>
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class FastQsConfigArgs : BuildArgsAndInfo, IFastQsConfigArgs
    {
        #region Public Properties
        /// <summary>
        /// Specifies Vcenter ip
        /// </summary>
        /// <remarks>hostName</remarks>
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        [Description("Specifies Vcenter Ip")]
        public string hostName { get; set; }

        /// <summary>
        /// Specifies Vcenter username
        /// </summary>
        /// <remarks>userName</remarks>
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        [Description("Specifies Vcenter Username")]
        public string userName { get; set; }

        /// <summary>
        /// Specifies Vcenter password
        /// </summary>
        /// <remarks>password</remarks>
        [Description("Specifies VM password")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string password { get; set; }

        /// <summary>
        /// Specifies Virtual machine full path
        /// </summary>
        /// <remarks>vmName</remarks>
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        [Description("Specifies VM full path")]
        public string vmName { get; set; }

        /// <summary>
        /// Specifies path to solution root
        /// </summary>
        [CmdLineArg(ShowInUsage = BizArk.Core.DefaultBoolean.True, Required = true, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        /// <summary>
        /// Specifies the build flavor
        /// </summary>
        [CmdLineArg(ShowInUsage = BizArk.Core.DefaultBoolean.True, Required = true, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        /// <summary>
        /// Specifies ip of virtual machine
        /// </summary>
        /// <remarks>Ip_Vm</remarks>
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        [Description("Specifies the ip of the VM ")]
        public string Ip_Vm { get; set; }

        /// <summary>
        /// Specifies Virtual Machine user commandline
        /// </summary>
        /// <remarks>vmUserCommandline</remarks>
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        [Description("Specifies the VM user")]
        public string VmUser { get; set; }

        /// <summary>
        /// Specifies Virtual Machine password
        /// </summary>
        /// <remarks>vmPasswordCommandline</remarks>
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        [Description("Specifies the VM password")]
        public string VmPassword { get; set; }
        #endregion
    }
}
