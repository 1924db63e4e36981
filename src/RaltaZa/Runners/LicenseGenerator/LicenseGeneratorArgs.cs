/*
 * Command-line arguments and derived settings for the License Generator build. Required inputs are
 * solution root, version, source-control root, flavor and changeset. Every other path, the brand
 * list, the email recipients and the email texts are computed from these or fixed. The runner
 * reads these values to compile, stamp, package and announce the build.
 */
using System.ComponentModel;
using System.IO;
using BizArk.Core;
using BizArk.Core.CmdLine;
using RaltaZa.Blocks.Cleanups;
using RaltaZa.Blocks.Setups;
using RaltaZa.Blocks.Versions;
using RaltaZa.Helpers.TeamCity;
using ValraLor.Infrastructure.Common.CopyFiles;
using ValraLor.Infrastructure.Common.ConfigWizard;
using System;

namespace RaltaZa.Runners.LicenseGenerator
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class LicenseGeneratorArgs : BuildArgsAndInfo, ILicenseGeneratorArgs
    {
        private string m_SolutionRoot;
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot
        {
            get { return m_SolutionRoot; }
            set { m_SolutionRoot = value; }
        }

        private string m_Version;
        [Description("Specifies build version")]
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "VERSION")]
        public string Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }

        /// <summary>
        /// The backing field is named after TFS but stores whatever is passed as SourceControlRoot.
        /// </summary>
        private string m_TfsRoot;
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string SourceControlRoot
        {
            get { return m_TfsRoot; }
            set { m_TfsRoot = value; }
        }

        private BuildFlavor m_BuildFlavor;
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor
        {
            get { return m_BuildFlavor; }
            set { m_BuildFlavor = value; }
        }

        private int m_Changeset;
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public int Changeset
        {
            get { return m_Changeset; }
            set { m_Changeset = value; }
        }

        /// <summary>
        /// Overrides the base drop location so that drops go under BinariesRoot\Setup\Drop.
        /// </summary>
        public override string DropRoot
        {
            get { return Path.Combine(BinariesRoot, "Setup", "Drop"); }
        }

        /// <summary>
        /// A fixed network share; the runner appends a per-version folder name to it to form the
        /// setup disk root.
        /// </summary>
        public string BuildsDiskRoot
        {
            get {  return Path.Combine(@"\\artifacts.example", @"Builds\LicenseGenerator"); }
        }

        public string AddRemoveIconPath
        {
            get { return Path.Combine(SolutionRoot, "Setup", "Input", "Shared", "App.ico"); }
        }

        public string WixBaseProjectPath
        {
            get { return Path.Combine(SolutionRoot, "Setup", "Common", "Wix", "Base", "BaseSetup.wixproj"); }
        }

        public string OutputDiskStructureXml
        {
            // One argument holds several segments joined by backslashes; Path.Combine keeps them
            // as given.
            get { return Path.Combine(SolutionRoot, @"Setup\Output\License Generator\Suite.xml"); }
        }

        public string TimeStampFolder
        {
            get { return Path.Combine(SolutionRoot, "Setup", "Output", "License Generator", "Data"); }
        }

        /// <summary>
        /// Each call returns a new one-element array, so callers can't share or change a cached
        /// list.
        /// </summary>
        public BrandName[] Brands { get {return new BrandName[] { BrandName.False }; } }

        /// <summary>
        /// Takes the last segment of SourceControlRoot plus the changeset. For example,
        /// "C:\tfs\Main" with changeset 1234 gives "Main 1234".
        /// </summary>
        public override string BuildName
        {
            get { return Path.GetFileName(SourceControlRoot) + " " + Changeset; }
        }

        public string SolutionToBuild
        {
            get { return Path.Combine(SolutionRoot, @"Tools\Licensing\License Generator\License Generator.sln"); }
        }

        /// <summary>
        /// Failure and success emails go to the same fixed, semicolon-separated recipient list.
        /// </summary>
        public string FailEmailRecipients
        {
            get { return "dev.one@example.com;dev.two@example.com"; }
        }

        public string SuccessEmailRecipients
        {
            get { return "dev.one@example.com;dev.two@example.com"; }
        }

        public string FormatSuccessEmailSubject(Version version)
        {
            return string.Format("License Generator {0} build succeeded.", version);
        }

        /// <summary>
        /// The HTML body quotes the setup disk root so the path can be copied even when it contains
        /// spaces.
        /// </summary>
        public string FormatSuccessEmailBody(Version version, string setupDiskRoot)
        {
            return string.Format("License Generator version {0} is ready for validation.<BR/>The installer can be found at \"{1}\"",
                version, setupDiskRoot);
        }

        /// <summary>
        /// Fixed to x86 whatever the build flavor is.
        /// </summary>
        public override string Platform { get { return "x86"; } }
    }
}
