/*
 * Declares RaltaZa's named settings, each built in the constructor from one reader with its key, a
 * built-in value and a description. Instance is a shared object created with a null reader, and
 * the two password settings are marked Hidden.
 */
using ValraLor.Infrastructure.Common;

namespace RaltaZa.Helpers
{
    /// <summary>
    /// RaltaZa's own settings, read from the appSettings of RaltaZa.exe.config.
    /// </summary>
    public class RaltaZaAppSettings : AppSettingsBase
    {
        public static readonly RaltaZaAppSettings Instance = new RaltaZaAppSettings(null);

        public readonly AppSetting<string> JokeRetrieverName;
        public readonly AppSetting<string> EmailSenderFrom;
        public readonly AppSetting<string> EmailSenderServer;
        public readonly AppSetting<int> EmailSenderPort;
        public readonly AppSetting<bool> EmailSenderEnableSsl;
        public readonly AppSetting<string> EmailSenderUser;
        public readonly AppSetting<string> EmailSenderPassword;
        public readonly AppSetting<int> LangGeneratorInstallVersion;
        public readonly AppSetting<string> TeamCityServerHost;
        public readonly AppSetting<string> TeamCityUser;
        public readonly AppSetting<string> TeamCityPassword;
        public readonly AppSetting<string> TeamCityPingBranch;
        public readonly AppSetting<int> TeamCityPingRateMilliSeconds;
        public readonly AppSetting<string> MsBuildPath;
        public readonly AppSetting<string> NetUseStandInRoot;
        public readonly AppSetting<string> HttrackPath;
        public readonly AppSetting<string> FailureEmailRecipients;
        public readonly AppSetting<string> SignToolPath;
        public readonly AppSetting<string> CodeSigningCertificate;
        public readonly AppSetting<string> DotfuscatorPath;
        public readonly AppSetting<string> MsTestPath;
        public readonly AppSetting<string> TfptPath;

        /// <summary>
        /// Each readonly field can only be set here, so a setting declared above without a line in
        /// this constructor stays null.
        /// </summary>
        public RaltaZaAppSettings(IAppSettingReader reader)
            : base(reader)
        {
            JokeRetrieverName = new AppSetting<string>(reader, "JokeRetrieverName", "NoJokesRandomJokeRetriever", "Name of the jokes retriever of the parallel build console");
            EmailSenderFrom = new AppSetting<string>(reader, "EmailSenderFrom", null, "Sender address of the mails RaltaZa sends");
            EmailSenderServer = new AppSetting<string>(reader, "EmailSenderServer", null, "SMTP server of the mails RaltaZa sends");
            // 25 is the standard SMTP port; SSL is off by default.
            EmailSenderPort = new AppSetting<int>(reader, "EmailSenderPort", 25, "SMTP port of the mails RaltaZa sends");
            EmailSenderEnableSsl = new AppSetting<bool>(reader, "EmailSenderEnableSsl", false, "Whether the SMTP connection uses SSL");
            EmailSenderUser = new AppSetting<string>(reader, "EmailSenderUser", null, "SMTP user");
            // Hidden is given only to this setting and TeamCityPassword; all other settings use
            // the constructor without a visibility.
            EmailSenderPassword = new AppSetting<string>(reader, "EmailSenderPassword", null, "SMTP password", AppSettingVisibility.Hidden);
            // Several addresses share one string, separated by semicolons.
            FailureEmailRecipients = new AppSetting<string>(reader, "FailureEmailRecipients", null, "Recipients (;-separated) of the mail sent when a job fails");
            SignToolPath = new AppSetting<string>(reader, "SignToolPath", "signtool.exe", "The signtool program that signs binaries and setups");
            // The built-in value is null. DigitalSignatureProvider puts the value after /f in
            // signtool's arguments, and GetCertificateFile checks that a file exists at it.
            CodeSigningCertificate = new AppSetting<string>(reader, "CodeSigningCertificate", null, "The code signing certificate file (.pfx)");
            DotfuscatorPath = new AppSetting<string>(reader, "DotfuscatorPath", "dotfuscator.exe", "The Dotfuscator command line program that obfuscates the binaries");
            LangGeneratorInstallVersion = new AppSetting<int>(reader, "LangGeneratorInstallVersion", 1, "Version of the language generator registration");
            TeamCityServerHost = new AppSetting<string>(reader, "TeamCityServerHost", null, "Base URL of the TeamCity server (http://host:port)");
            TeamCityUser = new AppSetting<string>(reader, "TeamCityUser", null, "TeamCity user of the TeamCity REST calls");
            TeamCityPassword = new AppSetting<string>(reader, "TeamCityPassword", null, "TeamCity password", AppSettingVisibility.Hidden);
            TeamCityPingBranch = new AppSetting<string>(reader, "TeamCityPingBranch", null, "Branch the TeamCity ping uses");
            // 60000 milliseconds is one minute between pings.
            TeamCityPingRateMilliSeconds = new AppSetting<int>(reader, "TeamCityPingRateMilliSeconds", 60000, "Milliseconds between TeamCity pings");
            MsBuildPath = new AppSetting<string>(reader, "MsBuildPath", "MSBuild.exe", "The MSBuild program that compiles solutions");
            // NetUseBlock uses this folder only when the NET_USE_STANDIN_ROOT environment variable
            // is unset; \\host\share then maps to <folder>/host/share.
            NetUseStandInRoot = new AppSetting<string>(reader, "NetUseStandInRoot", "/tmp/raltaza/shares", "Folder holding the shares of the net use stand-in (\\\\host\\share = <folder>/host/share)");
            HttrackPath = new AppSetting<string>(reader, "HttrackPath", @"Tools\DevEnv\WinHTTrack\httrack.exe", "The httrack program that mirrors the knowledge base site (relative to the solution root unless rooted)");
            MsTestPath = new AppSetting<string>(reader, "MsTestPath", @"C:\Program Files (x86)\Microsoft Visual Studio 12.0\Common7\IDE\MSTest.exe", "The MSTest program that runs test assemblies (relative to RaltaZa's folder)");
            TfptPath = new AppSetting<string>(reader, "TfptPath", @"C:\Program Files (x86)\Microsoft Team Foundation Server 2012 Power Tools\TFPT.EXE", "The Team Foundation Power Tools program that annotates files (relative to RaltaZa's folder)");
        }
    }
}
