/*
 * Holds the command-line arguments and derived settings for the suite build, parsed by BizArk's
 * command-line support using Name=Value assignment. Solution root, source control root, build
 * flavor and changeset are required on the command line. Most other paths are computed from
 * SolutionRoot or from the inherited BinariesRoot. The class also builds the subject and HTML body
 * of the success and failure emails. Private helpers drop the version, hotfix or trigger part when
 * that value is missing.
 */
using System.ComponentModel;
using System.IO;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.ConfigWizard;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.Suite
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class SuiteArgs : BuildArgsAndInfo, ISuiteArgs
    {
        public const string OfficialVersionFolder = @"\\nas1.example\Versions\Suite";
        public const string BuildsRoot = @"\\builds.example";
        /// <summary>
        /// Relative to SolutionRoot; WixBaseProjectPath joins the two.
        /// </summary>
        public static readonly string WixProjectRelativePath = Path.Combine("Setup", "Common", "Wix", "Base", "BaseSetup.wixproj");

        /// <summary>
        /// Brands returns this same static array, so every SuiteArgs instance reports exactly this
        /// one brand.
        /// </summary>
        public static readonly BrandName[] SuiteBrandNames = { BrandName.CloudShell };

        public SuiteArgs()
        {
            // Sets the default for BuildsDiskRoot, the Suites subfolder of BuildsRoot; the
            // property is also declared as a command-line argument below.
            BuildsDiskRoot = Path.Combine(BuildsRoot, "Suites");
        }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string SourceControlRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True, Usage = "True|False")]
        public bool DisableObfuscate { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True, Usage = "True|False")]
        public bool DisableEmail { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True, Usage = "True|False")]
        public bool VerberusWix { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True, Usage = "True|False")]
        public bool IsEscrow { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string CloudShellOriginalVersionPath { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string TriggeredBy { get; set; }

        /// <summary>
        /// Overrides the inherited drop location with Setup\Drop under BinariesRoot.
        /// </summary>
        public override string DropRoot
        {
            get
            {
                return Path.Combine(BinariesRoot, "Setup", "Drop");
            }
        }

        /// <summary>
        /// The patch comparison source is always the fixed official version folder, never a
        /// command-line value.
        /// </summary>
        public string SourceSuitePath
        {
            get
            {
                return OfficialVersionFolder;
            }
        }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string BuildsDiskRoot { get; set; }

        public string AddRemoveIconPath
        {
            get { return Path.Combine(SolutionRoot, "Setup", "Input", "Shared", "App.ico"); }
        }

        public string WixBaseProjectPath
        {
            get { return Path.Combine(SolutionRoot, WixProjectRelativePath); }
        }

        public string OutputDiskStructureXml
        {
            get { return Path.Combine(SolutionRoot, @"Setup\Output\Suite\Suite.xml"); }
        }

        /// <summary>
        /// SuiteRunner reads the file version and hotfix number from this assembly, so it must
        /// already exist in BinariesRoot.
        /// </summary>
        public string PathToVersionAssembly
        {
            get { return Path.Combine(BinariesRoot, "QualiSystems.Infrastructure.Common.dll"); }
        }

        public string TimeStampFolder
        {
            get { return Path.Combine(SolutionRoot, "Setup", "Output", "Suite", "Shared", "Data"); }
        }

        public BrandName[] Brands
        {
            get { return SuiteBrandNames; }
        }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public int Changeset { get; set; }

        /// <summary>
        /// The last path segment of SourceControlRoot plus the changeset: a root of C:\src\Main
        /// with changeset 1234 gives "Main 1234". A root ending in a separator yields an empty
        /// segment, giving " 1234".
        /// </summary>
        public override string BuildName
        {
            get { return Path.GetFileName(SourceControlRoot) + " " + Changeset; }
        }

        /// <summary>
        /// A semicolon-separated list used when nobody triggered the build by name.
        /// </summary>
        public string EmailRecipientsForAllSuites
        {
            get { return "ProductValidation@contoso.example"; }
        }

        /// <summary>
        /// SuiteRunner appends the triggering user to this semicolon-separated list for manually
        /// triggered builds.
        /// </summary>
        public string EmailRecipientsForManualSuites
        {
            get { return "Engineering@contoso.example;product@contoso.example"; }
        }

        public string FormatSuiteSuccessEmailSubject(System.Version version, int hotfixNumber)
        {
            return FormatSuiteEmailSubject("SUCCEEDED", version, hotfixNumber);
        }

        public string FormatSuiteFailedEmailSubject(System.Version version, int hotfixNumber)
        {
            return FormatSuiteEmailSubject("FAILED", version, hotfixNumber);
        }

        private string FormatSuiteEmailSubject(string result, System.Version version, int hotfixNumber)
        {
            var versionStr = GetVersionString(version);
            var hotifxStr = GetHotfixString(hotfixNumber);

            return string.Format("Contoso Suite {0}.{1}{2}",
                                 result,
                                 versionStr,
                                 hotifxStr);
        }

        /// <summary>
        /// Lines are separated by &lt;BR/&gt; tags, which break lines only when the body is
        /// rendered as HTML; version and hotfix parts vanish the same way as in the subject.
        /// </summary>
        public string FormatSuiteSuccessEmailBody(string triggeredBy, System.Version version, int hotfixNumber, string suiteDiskRoot, string suiteUrl)
        {
            var triggeredByStr = GetTriggeredByString(triggeredBy);
            var versionStr = GetVersionString(version);
            var hotifxStr = GetHotfixString(hotfixNumber);

            return string.Format(
                "Contoso Suite{0}{1} is ready for validation." + "<BR/>" +
                "Build triggered by: {2}" + "<BR/>" +
                "The installer can be found at \"{3}\"" + "<BR/>" +
                "TeamCity link: {4}" + "<BR/>",
                versionStr,
                hotifxStr,
                triggeredByStr,
                suiteDiskRoot,
                suiteUrl);
        }

        /// <summary>
        /// Carries no version or hotfix, only the trigger, the error text and the build link.
        /// </summary>
        public string FormatSuiteFailedEmailBody(string triggeredBy, string suiteUrl, string error)
        {
            var triggeredByStr = GetTriggeredByString(triggeredBy);

            return string.Format(
                "Contoso Suite build failed." + "<BR/>" +
                "Build triggered by: {0}" + "<BR/>" +
                "Error was: {1}" + "<BR/>" +
                "TeamCity link: {2}" + "<BR/>",
                triggeredByStr,
                error,
                suiteUrl);
        }

        private static string GetTriggeredByString(string triggeredBy)
        {
            // Null, empty or whitespace-only input becomes the HTML entity form of
            // "<automatically>", so the angle brackets display instead of being read as a tag.
            if (string.IsNullOrWhiteSpace(triggeredBy))
                return "&lt;automatically&gt;";
            return triggeredBy;
        }

        private static string GetVersionString(System.Version version)
        {
            return version == null ? string.Empty : " v" + version;
        }

        private static string GetHotfixString(int hotfixNumber)
        {
            // Hotfix 0 means no hotfix and adds nothing; 3 gives " hotfix 3".
            return hotfixNumber == 0 ? string.Empty : " hotfix " + hotfixNumber;
        }
    }
}
