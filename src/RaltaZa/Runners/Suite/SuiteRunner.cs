using System;
using System.IO;
using System.Linq;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Agent;
using RaltaZa.Blocks.ConfigKeysDocGenerator;
using RaltaZa.Blocks.DigitalSign;
using RaltaZa.Blocks.Hotfix;
using RaltaZa.Blocks.Obfuscation;
using RaltaZa.Blocks.Pitcher;
using RaltaZa.Blocks.Setups;
using RaltaZa.Blocks.Versions;
using RaltaZa.Helpers;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Helpers.TeamFoundation;
using ValraLor.Infrastructure.Common.ConfigWizard;
using ValraLor.Infrastructure.Common.ProductInformation;
using ValraLor.Infrastructure.Common.ProductInformation.Repository;

namespace RaltaZa.Runners.Suite
{
    [Intercept("LoggingInterceptor")]
    public class SuiteRunner : IRunner
    {
        private readonly ISuiteArgs m_Args;
        private readonly ITfsWorkspacesRefresh m_TfsWorkspacesRefresh;
        private readonly IBuildEmailSender m_BuildEmailSender;
        private readonly INeedPatchBlock m_NeedPatchBlock;
        private readonly ITeamFoundationVersionUpdater m_GlobalVersionUpdater;
        private readonly IVersionHelper m_VersionHelper;
        private readonly IBrandedProductRepository m_BrandedProductRepository;
        private readonly ITimeStampFileBlock m_TimeStampFileBlock;
        private readonly IObfuscationBlock m_ObfuscationBlock;
        private readonly IDigitalSignBinariesBlock m_DigitalSignBinariesBlock;
        private readonly ICopyFilesToDropBlock m_CopyFilesToDropBlock;
        private readonly IBuildSetupsBlock m_BuildSetupsBlock;
        private readonly IDigitalSignSetupsBlock m_DigitalSignSetupsBlock;
        private readonly ICreateSetupProductInfoBlock m_CreateSetupProductInfoBlock;
        private readonly IBuildOutputDiskBlock m_BuildOutputDiskBlock;
        private readonly ITeamCityBuildParameterSetter m_TeamCityBuildParameterSetter;
        private readonly IDigitalSignatureProvider m_DigitalSignatureProvider;
        private readonly IConfigKeysDocGeneratorBlock m_ConfigKeysDocGeneratorBlock;
        private readonly IHotfixBlock m_HotfixBlock;
        private readonly IGenerateTeamCityUrl m_GenerateTeamCityUrl;
        private readonly ITeamCityLocalTcFactory m_TeamCityLocalTcFactory;
        private readonly IPitcherBlock m_PitcherBlock;

        /// <summary>
        /// Written by ExecuteInternal and read by the email methods. If failure comes before the
        /// version is read, the failure subject shows no version because of null and no hotfix
        /// because of 0.
        /// </summary>
        private System.Version m_Version;
        private int m_Hotfix = 0;

        public SuiteRunner(ISuiteArgs args,
                           ITfsWorkspacesRefresh tfsWorkspacesRefresh,
                           IBuildEmailSender buildEmailSender,
                           IVersionHelper versionHelper,
                           INeedPatchBlock needPatchBlock,
                           ITeamFoundationVersionUpdater globalVersionUpdater,
                           IBrandedProductRepository brandedProductRepository,
                           ITimeStampFileBlock timeStampFileBlock,
                           IObfuscationBlock obfuscationBlock,
                           IDigitalSignBinariesBlock digitalSignBinariesBlock,
                           ICopyFilesToDropBlock copyFilesToDropBlock,
                           IBuildSetupsBlock buildSetupsBlock,
                           IDigitalSignSetupsBlock digitalSignSetupsBlock,
                           ICreateSetupProductInfoBlock createSetupProductInfoBlock,
                           IBuildOutputDiskBlock buildOutputDiskBlock,
                           ITeamCityBuildParameterSetter teamCityBuildParameterSetter,
                           IDigitalSignatureProvider digitalSignatureProvider,
                           IConfigKeysDocGeneratorBlock configKeysDocGeneratorBlock,
                           IHotfixBlock hotfixBlock,
                           IGenerateTeamCityUrl generateTeamCityUrl,
                           ITeamCityLocalTcFactory teamCityLocalTcFactory,
                           IPitcherBlock pitcherBlock)
        {
            m_Args = args;
            m_TfsWorkspacesRefresh = tfsWorkspacesRefresh;
            m_BuildEmailSender = buildEmailSender;
            m_VersionHelper = versionHelper;
            m_NeedPatchBlock = needPatchBlock;
            m_GlobalVersionUpdater = globalVersionUpdater;
            m_BrandedProductRepository = brandedProductRepository;
            m_TimeStampFileBlock = timeStampFileBlock;
            m_ObfuscationBlock = obfuscationBlock;
            m_DigitalSignBinariesBlock = digitalSignBinariesBlock;
            m_CopyFilesToDropBlock = copyFilesToDropBlock;
            m_BuildSetupsBlock = buildSetupsBlock;
            m_DigitalSignSetupsBlock = digitalSignSetupsBlock;
            m_CreateSetupProductInfoBlock = createSetupProductInfoBlock;
            m_BuildOutputDiskBlock = buildOutputDiskBlock;
            m_TeamCityBuildParameterSetter = teamCityBuildParameterSetter;
            m_DigitalSignatureProvider = digitalSignatureProvider;
            m_ConfigKeysDocGeneratorBlock = configKeysDocGeneratorBlock;
            m_HotfixBlock = hotfixBlock;
            m_GenerateTeamCityUrl = generateTeamCityUrl;
            m_TeamCityLocalTcFactory = teamCityLocalTcFactory;
            m_PitcherBlock = pitcherBlock;
        }
        
        public void Execute()
        {
            try
            {
                ExecuteInternal();
            }
            catch (RaltaZaFailedException ex)
            {
                SendFailureEmail(ex.Message);
                throw;
            }
            catch
            {
                SendFailureEmail("UNEXPECTED ERROR");
                throw;
            }
        }

        private void ExecuteInternal()
        {
            m_TfsWorkspacesRefresh.Run();
            // Both the dev and setup pulls finish before any version is read from the binaries.
            m_PitcherBlock.Pull("dev");
            m_PitcherBlock.Pull("setup");

            // Reads the file version of the already built assembly at PathToVersionAssembly rather
            // than a command-line value.
            m_Version = m_VersionHelper.ReadFileVersionFromDll(m_Args.PathToVersionAssembly);
            // Reset before the escrow check, so an escrow build always has hotfix 0, which later
            // skips creating hotfix folders.
            m_Hotfix = 0;
            if (!m_Args.IsEscrow)
                m_Hotfix = m_VersionHelper.ReadHotfixNumberFromDll(m_Args.PathToVersionAssembly);

            // validate hotfix to ensure that there won't be any issues later in the build, when we'll try to generate hotfix files or so
            m_HotfixBlock.ValidateArgs(m_Args.CloudShellOriginalVersionPath, m_Hotfix, m_Version);

            var compareCsResults = m_NeedPatchBlock.Prepare(m_Version, false, m_Args.SourceSuitePath, m_Args.Brands);
            var versionToObfuscate = compareCsResults.BuildPatch ? new System.Version(compareCsResults.VersionToPatch) : m_Version;

            // The timestamp file records both the real and the patch-aware version, together with
            // the source root and changeset.
            m_TimeStampFileBlock.CreateTimeStampFile(m_Args.TimeStampFolder, m_Version, versionToObfuscate, m_Args.SourceControlRoot, m_Args.Changeset);

            if (!m_Args.DisableObfuscate)
            {
                m_ObfuscationBlock.Obfuscate(versionToObfuscate);
            }

            // Gathers every product of every brand in Brands, in brand order and then each brand's
            // Products order. Each product is resolved against its own brand.
            var brandedProductsToBeCopied = new System.Collections.Generic.List<IBrandedProduct>();
            foreach (var brandName in m_Args.Brands)
            {
                var brandInfo = m_BrandedProductRepository.GetBrandInfo(brandName);
                brandedProductsToBeCopied.AddRange(brandInfo.Products.Select(product => m_BrandedProductRepository.GetBrandedProduct(product, brandName)));
            }

            var obfuscateTypeString = m_Args.DisableObfuscate ? " NOT OBFUSCATED" : string.Empty;
            var outputDiskRoot = Path.Combine(m_Args.BuildsDiskRoot, FormatInstallFolderName(m_Version, m_Args.BuildName + obfuscateTypeString));

            // tell teamcity where build results are
            m_TeamCityBuildParameterSetter.SetTeamcityBuildParameter("setup.disk.root", outputDiskRoot);

            // also create the setup products that we need to install per product.
            var setupBrands = brandedProductsToBeCopied.Select(p => new SetupProductInfo(p, m_Args)).ToList();

            // sign files before copying
            if (!m_Args.IsEscrow)
                m_DigitalSignatureProvider.GetCertificateFile();
            m_DigitalSignBinariesBlock.Sign();

            // copy binaries files from buildServer local drive to network.
            m_CopyFilesToDropBlock.CopyProductsInParallel(setupBrands);

            // Receives the same setupBrands list that was just copied to drop, together with both
            // versions and the patch flag from the comparison.
            m_BuildSetupsBlock.BuildSetups(m_Version, versionToObfuscate, compareCsResults.BuildPatch, m_Args.SourceSuitePath, 
                m_Args.WixBaseProjectPath, m_Args.AddRemoveIconPath, setupBrands);

            // Setups are signed with the patch-aware version, not m_Version.
            m_DigitalSignSetupsBlock.Sign(versionToObfuscate);
            m_CreateSetupProductInfoBlock.Create();

            // this step must happen after setups have been generated,
            // because setups contain binaries as well.
            m_ConfigKeysDocGeneratorBlock.Generate(Path.Combine(m_Args.BinariesRoot, "ConfigKeys.csv"), false);

            // when all setups have been created, create output disk
            m_BuildOutputDiskBlock.Build(m_Args.Brands, outputDiskRoot, m_Args.OutputDiskStructureXml, brandedProductsToBeCopied);

            // Nothing in this block runs for escrow builds. The success mail call below also
            // returns at once for escrow.
            if (!m_Args.IsEscrow)
            {
                // now the official version folder can be updated
                m_GlobalVersionUpdater.UpdateVersionsGlobalList(m_Version.ToString(), null);

                // The current version is registered first. Then the version returned by
                // AdvanceVersion, with 1 as its last argument, goes through the same list update.
                var nextVersion = m_VersionHelper.AdvanceVersion(m_Version, 0, 0, 0, 1);
                m_GlobalVersionUpdater.UpdateVersionsGlobalList(nextVersion.ToString(), null);

                // Hotfix folders are made only when the assembly reported a non-zero hotfix, using
                // the output disk built above.
                if (m_Hotfix != 0)
                {
                    // create hotfix folders
                    m_HotfixBlock.CreateHotfixFolders(brandedProductsToBeCopied.ToArray(), m_Args.CloudShellOriginalVersionPath, outputDiskRoot, m_Hotfix);
                }
            }

            // Reached only when every step above succeeded; any exception instead leads to the
            // failure mail in Execute.
            SendSuccessEmail(outputDiskRoot);
        }

        public string Name { get { return GetType().Name; } }

        internal static string FormatInstallFolderName(System.Version version, string buildName)
        {
            return string.Format("{0} [{1}]", version, buildName);
        }

        private void SendSuccessEmail(string setupDiskRoot)
        {
            if (m_Args.IsEscrow)
                return;

            // A null recipient string means no mail is sent at all.
            if (GetEmailRecipients() != null)
            {
                var subject = m_Args.FormatSuiteSuccessEmailSubject(m_Version, m_Hotfix);
                var suiteUrl = GetSuiteBuildUrl();
                var body = m_Args.FormatSuiteSuccessEmailBody(m_Args.TriggeredBy, m_Version, m_Hotfix, setupDiskRoot, suiteUrl);
                m_BuildEmailSender.SendEmail(subject, body, GetEmailRecipients(), true, null);
            }
        }

        private void SendFailureEmail(string error)
        {
            if (m_Args.IsEscrow)
                return;

            if (GetEmailRecipients() != null)
            {
                // m_Version may still be null here, and the subject formatter then omits the
                // version.
                var subject = m_Args.FormatSuiteFailedEmailSubject(m_Version, m_Hotfix);
                var suiteUrl = GetSuiteBuildUrl();
                var body = m_Args.FormatSuiteFailedEmailBody(m_Args.TriggeredBy, suiteUrl, error);
                m_BuildEmailSender.SendEmail(subject, body, GetEmailRecipients(), true, null);
            }
        }

        private string GetSuiteBuildUrl()
        {
            // The build id comes from a newly created local TeamCity object on each call.
            var id = m_TeamCityLocalTcFactory.CreateLocalTc().TeamcityBuildId;
            return m_GenerateTeamCityUrl.ToBuild(id);
        }

        /// <summary>
        /// Handles three cases. If DisableEmail is set or the build is personal, only the
        /// triggering user is mailed, or nobody when there is no user. Otherwise a named trigger
        /// gets the manual-suites list plus that user, and an unnamed trigger gets the all-suites
        /// list. IsNullOrEmpty is used here, so a whitespace-only TriggeredBy counts as a user.
        /// </summary>
        private string GetEmailRecipients()
        {
            var hasUser = !string.IsNullOrEmpty(m_Args.TriggeredBy);
            var isPersonal = m_TeamCityLocalTcFactory.CreateLocalTc().IsPersonal;
            if (m_Args.DisableEmail || isPersonal)
            {
                if (hasUser)
                    return m_Args.TriggeredBy + "@contoso.example";
                else
                    return null;
            }

            if (hasUser)
                return m_Args.EmailRecipientsForManualSuites + ";" + m_Args.TriggeredBy + "@contoso.example";
            else
                return m_Args.EmailRecipientsForAllSuites;
        }
    }
}
