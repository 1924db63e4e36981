/*
 * Describes the CloudShell brand as a fixed list of sixteen product ids. BrandedProductRepository
 * turns this list into branded products, and it also reuses the same list for the ValraLor brand.
 */
using System.Collections.Generic;
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace ValraLor.Infrastructure.Common.ProductInformation
{
    /// <summary>
    /// The CloudShell suite: every product the suite builds, copies and ships.
    /// </summary>
    public class CloudShellBrandInformation : IBrandInformation
    {
        private static readonly ProductId[] m_Products =
        {
            ProductId.TorlatoServer,
            ProductId.Runtime,
            ProductId.Znavot,
            ProductId.Portal,
            ProductId.Runner,
            ProductId.Monitor,
            ProductId.DriverBuilder,
            ProductId.ExecutionServer,
            ProductId.Frost,
            ProductId.IStream,
            ProductId.KnowledgeBase,
            ProductId.KnowledgeWeb,
            ProductId.QsConfig,
            ProductId.ResourceManager,
            ProductId.StudioWeb,
            ProductId.WcfInstallerMq
        };

        public BrandName BrandName
        {
            get { return BrandName.CloudShell; }
        }

        public IEnumerable<ProductId> Products
        {
            // A clone is handed out so that a caller who casts the result back to an array cannot
            // change the shared static list; the order stays as declared.
            get { return (ProductId[])m_Products.Clone(); }
        }
    }
}
