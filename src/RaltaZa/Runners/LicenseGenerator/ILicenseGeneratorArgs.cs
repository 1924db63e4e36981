/*
 * Build settings for license generation: brands, timestamp and disk roots, changeset, source
 * control root, version, solution and WiX project paths, success and failure recipient lists, and
 * formatting of the success email.
 */
using System;
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.LicenseGenerator
{
    public interface ILicenseGeneratorArgs : IBuildInfo
    {
        string TimeStampFolder { get; }
        string BuildsDiskRoot { get; }
        BrandName[] Brands { get; }
        string AddRemoveIconPath { get; }
        string OutputDiskStructureXml { get; }
        int Changeset { get; }
        string SourceControlRoot { get; set; }
        /// <summary>
        /// BizArk requires this on the command line and shows it as VERSION in usage; Description
        /// supplies the help text.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "VERSION")]
        [Description("Specifies build version")]
        string Version { get; set; }
        string SolutionToBuild { get; }
        string WixBaseProjectPath { get; }

        string SuccessEmailRecipients { get; }
        string FailEmailRecipients { get; }

        /// <summary>
        /// Both formatters take a System.Version, not the string Version property.
        /// </summary>
        string FormatSuccessEmailSubject(Version version);
        string FormatSuccessEmailBody(Version version, string setupDiskRoot);
    }
}
