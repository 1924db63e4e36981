/*
 * Rebuilds the drop location with every product of one brand. When CleanDropBeforeCopy is set, it
 * first kills the processes handled by the kill block and deletes the drop root. It then looks up
 * each product id listed by CloudShellBrandInformation under BrandName.ValraLor. Each branded
 * product is wrapped with the run's arguments and the whole set is handed to the copy block for
 * parallel copying.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Cleanups;
using RaltaZa.Blocks.Setups;
using ValraLor.Infrastructure.Common.ConfigWizard;
using ValraLor.Infrastructure.Common.ProductInformation;
using ValraLor.Infrastructure.Common.ProductInformation.Repository;


namespace RaltaZa.Runners.CopyEverything
{
    /// <summary>
    /// Autofac resolves the interceptor registered under this name and wraps calls made through the
    /// IRunner interface.
    /// </summary>
    [Intercept("LoggingInterceptor")]
    public class CopyEverythingRunner : IRunner
    {
        private readonly ICopyEverythingArgs m_Args;
        private readonly IDeleteFolderBlock m_DeleteFolder;
        private readonly ICopyFilesToDropBlock m_CopyFilesToDropBlock;
        private readonly IBrandedProductRepository m_BrandedProductRepository;
        private readonly IKillTorlatoProcessesBlock m_KillTorlatoProcessesBlock;

        public CopyEverythingRunner(ICopyEverythingArgs args, IDeleteFolderBlock deleteFolder,
            ICopyFilesToDropBlock copyFilesToDropBlock, IBrandedProductRepository brandedProductRepository,
            IKillTorlatoProcessesBlock killTorlatoProcessesBlock)
        {
            m_Args = args;
            m_DeleteFolder = deleteFolder;
            m_CopyFilesToDropBlock = copyFilesToDropBlock;
            m_BrandedProductRepository = brandedProductRepository;
            m_KillTorlatoProcessesBlock = killTorlatoProcessesBlock;
        }

        public void Execute()
        {
            // The kill runs before the delete, so the folder is removed only after those processes
            // have been stopped.
            if (m_Args.CleanDropBeforeCopy)
            {
                m_KillTorlatoProcessesBlock.Kill();
                m_DeleteFolder.Delete(m_Args.DropRoot);
            }
            // Select is lazy, so each SetupProductInfo is created when the copy block enumerates
            // the sequence.
            m_CopyFilesToDropBlock.CopyProductsInParallel(SetupProducts.Select(CreateSetupProductInfo));
        }

        public string Name
        {
            get { return GetType().Name; }
        }

        private SetupProductInfo CreateSetupProductInfo(IBrandedProduct productInformation)
        {
            return new SetupProductInfo(productInformation, m_Args);
        }

        /// <summary>
        /// Builds a new array on every access, one repository lookup per product id in brand order.
        /// An empty brand list yields an empty array.
        /// </summary>
        private IBrandedProduct[] SetupProducts
        {
            get
            {
                var products = new List<IBrandedProduct>();
                var brand = new CloudShellBrandInformation();
                foreach (var productId in brand.Products)
                {
                    products.Add(m_BrandedProductRepository.GetBrandedProduct(productId, BrandName.ValraLor));
                }
                return products.ToArray();
            }
        }
    }
}
