/*
 * Builds and publishes the License Generator. It refreshes workspaces, stamps the version into
 * assembly files just long enough to compile, then restores them. After that it writes a timestamp
 * file, copies each brand's products to the drop, builds the WiX setups, creates product info and
 * lays out the output disk. Only after every step succeeds does it send the success email and
 * advance the global version list.
 */
using System.IO;
using System.Linq;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Compile;
using RaltaZa.Blocks.Setups;
using RaltaZa.Blocks.Versions;
using RaltaZa.Helpers;
using RaltaZa.Helpers.TeamFoundation;
using ValraLor.Infrastructure.Common.ProductInformation.Repository;
using RaltaZa.Runners.Suite;
using ValraLor.Infrastructure.Common.ProductInformation;

namespace RaltaZa.Runners.LicenseGenerator
{
    [Intercept("LoggingInterceptor")]
    public class LicenseGeneratorRunner : IRunner
    {
        private readonly ILicenseGeneratorArgs m_Args;
        private readonly ITfsWorkspacesRefresh m_TfsWorkspacesRefresh;
        private readonly IBuildEmailSender m_BuildEmailSender;
        private readonly ITimeStampFileBlock m_TimeStampFileBlock;
        private readonly ICopyFilesToDropBlock m_CopyFilesToDropBlock;
        private readonly IBuildSetupsBlock m_BuildSetupsBlock;
        private readonly ICreateSetupProductInfoBlock m_CreateSetupProductInfoBlock;
        private readonly IBuildOutputDiskBlock m_BuildOutputDiskBlock;
        private readonly IUpdateVersionInAssemblyFilesBlock m_UpdateVersionInAssemblyFilesBlock;
        private readonly ICompileBlock m_CompileBlock;
        private readonly IBrandedProductRepository m_BrandedProductRepository;
        private readonly ITeamFoundationVersionUpdater m_GlobalVersionUpdater;
        private readonly IVersionHelper m_VersionHelper;

        public LicenseGeneratorRunner(ILicenseGeneratorArgs args, ITfsWorkspacesRefresh tfsWorkspacesRefresh, IBuildEmailSender buildEmailSender, 
            ITeamFoundationVersionUpdater globalVersionUpdater, IVersionHelper versionHelper, ITimeStampFileBlock timeStampFileBlock,
            ICopyFilesToDropBlock copyFilesToDropBlock, IBuildSetupsBlock buildSetupsBlock, ICreateSetupProductInfoBlock createSetupProductInfoBlock,
            IBuildOutputDiskBlock buildOutputDiskBlock, IUpdateVersionInAssemblyFilesBlock updateVersionInAssemblyFilesBlock, 
            ICompileBlock compileBlock, IBrandedProductRepository brandedProductRepository)
        {
            m_Args = args;
            m_TfsWorkspacesRefresh = tfsWorkspacesRefresh;
            m_BuildEmailSender = buildEmailSender;
            m_GlobalVersionUpdater = globalVersionUpdater;
            m_VersionHelper = versionHelper;
            m_TimeStampFileBlock = timeStampFileBlock;
            m_CopyFilesToDropBlock = copyFilesToDropBlock;
            m_BuildSetupsBlock = buildSetupsBlock;
            m_CreateSetupProductInfoBlock = createSetupProductInfoBlock;
            m_BuildOutputDiskBlock = buildOutputDiskBlock;
            m_UpdateVersionInAssemblyFilesBlock = updateVersionInAssemblyFilesBlock;
            m_CompileBlock = compileBlock;
            m_BrandedProductRepository = brandedProductRepository;
        }

        public void Execute()
        {
            m_TfsWorkspacesRefresh.Run();
            // Parsing happens before the try block, so a malformed version throws before any file
            // is changed and the Undo in the finally block never runs.
            var version = System.Version.Parse(m_Args.Version);
            try
            {
                // The same version is passed for both version arguments, and the changeset from
                // the arguments is stamped into every version file.
                m_UpdateVersionInAssemblyFilesBlock.Update(version, version, 0, m_Args.Changeset, m_Args.AllVersionFiles);
                m_CompileBlock.Compile(m_Args.SolutionToBuild);
            }
            finally
            {
                // Runs even when compilation throws, so the version edits never stay in the source
                // files after this step.
                m_UpdateVersionInAssemblyFilesBlock.Undo(m_Args.AllVersionFiles);
            }

            m_TimeStampFileBlock.CreateTimeStampFile(m_Args.TimeStampFolder, version, version, m_Args.SourceControlRoot, m_Args.Changeset);

            // Flattens the products of every brand into one array so that the copy, setup and disk
            // steps all work on the same list.
            var products = m_Args.Brands.SelectMany(b => m_BrandedProductRepository.GetBrandedProducts(b)).ToArray();

            var setupDiskRoot = Path.Combine(m_Args.BuildsDiskRoot, SuiteRunner.FormatInstallFolderName(version, m_Args.BuildName));

            // Select is lazy, so each enumeration of setups by the copy and build blocks creates
            // new SetupProductInfo objects from products.
            var setups = products.Select(p => new SetupProductInfo(p, m_Args));
            m_CopyFilesToDropBlock.CopyProductsInParallel(setups);

          
            m_BuildSetupsBlock.BuildSetups(version, version, false, null, m_Args.WixBaseProjectPath, m_Args.AddRemoveIconPath, setups);
            m_CreateSetupProductInfoBlock.Create();
            m_BuildOutputDiskBlock.Build(m_Args.Brands, setupDiskRoot, m_Args.OutputDiskStructureXml, products);

            // Reached only when every earlier step returned without throwing, so the email implies
            // a complete build.
            m_BuildEmailSender.SendEmail(m_Args.FormatSuccessEmailSubject(version), m_Args.FormatSuccessEmailBody(version, setupDiskRoot),
                m_Args.SuccessEmailRecipients, true);

            // The next version is published only after the success email, so a failed build leaves
            // the global version list unchanged.
            var nextVersion = m_VersionHelper.AdvanceVersion(version, 0, 0, 0, 2);
            m_GlobalVersionUpdater.UpdateVersionsGlobalList(nextVersion.ToString(), "LicenseGenerator ");     
        }

        public string Name
        {
            get { return GetType().Name; }
        }
    }
}
