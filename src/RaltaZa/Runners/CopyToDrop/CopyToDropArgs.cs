/*
 * Command-line options for copying chosen products of one brand to the drop, with an optional
 * override of the drop root.
 */
using System.ComponentModel;
using ValraLor.Infrastructure.Common.ConfigWizard;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.CopyToDrop
{
    [CmdLineOptions(AssignmentDelimiter= '=')]
    public class CopyToDropArgs : BuildArgsAndInfo, ICopyToDropArgs
    {
        /// <summary>
        /// The description lists the accepted product names, and several can be given together.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
		[Description("Possible Values: [Server,StudioRunner,DriverBuilder,Runtime,LicenseServer,QSMQ,RemoteRunner,ResourceManagement,Monitor,ExecutionServer,Portal,ConfigWizard,LicenseGenerator,LicenseGeneratorManagementService,LicenseGeneratorWebService,KnowledgeBase]")]
		public ProductId[] ProductIds { get; set; }

        [Description("Specifies path to solution root")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "<SOLUTION_ROOT>")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public BrandName BrandName { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string AlternateDropRoot { get; set; }

        /// <summary>
        /// A non-empty AlternateDropRoot replaces the inherited value, while null or "" falls back.
        /// So AlternateDropRoot=D:\drops yields D:\drops, and omitting it keeps base.DropRoot.
        /// </summary>
        public override string DropRoot
        {
            get { return string.IsNullOrEmpty(AlternateDropRoot) ? base.DropRoot : AlternateDropRoot; }
        }
    }
}
