/*
 * Settings for building a suite: brands, source and disk roots, version assembly and WiX paths,
 * changeset, email switches, recipient lists, escrow flag and the triggering user, plus four
 * formatters for success and failure email subjects and bodies.
 */
using System;
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.Suite
{
    public interface ISuiteArgs : IBuildInfo
    {
        bool DisableObfuscate { get; }
        bool DisableEmail { get; }
        string TimeStampFolder { get; }
        string SourceSuitePath { get; }
        string BuildsDiskRoot { get; set; }
        BrandName[] Brands { get; }
        string AddRemoveIconPath { get; }
        string OutputDiskStructureXml { get; }
        string PathToVersionAssembly { get; }
        int Changeset { get; }
        string SourceControlRoot { get; set; }
        string WixBaseProjectPath { get; }
        bool VerberusWix { get; }
        string EmailRecipientsForAllSuites { get; }
        string EmailRecipientsForManualSuites { get; }
        bool IsEscrow { get; }
        string CloudShellOriginalVersionPath { get; }

        string TriggeredBy { get; }



        /// <summary>
        /// Success and failure subjects both take a System.Version and a hotfix number.
        /// </summary>
        string FormatSuiteSuccessEmailSubject(Version version, int hotfixNumber);
        string FormatSuiteSuccessEmailBody(string triggeredBy, Version version, int hotfixNumber, string suiteDiskRoot,
            string suiteUrl);
        string FormatSuiteFailedEmailSubject(Version version, int hotfixNumber);
        /// <summary>
        /// The failure body takes no version, only the trigger user, suite URL and error text.
        /// </summary>
        string FormatSuiteFailedEmailBody(string triggeredBy, string suiteUrl, string error);
    }
}
