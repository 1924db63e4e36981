using System.Collections.Generic;
using System.Linq;
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace ValraLor.Infrastructure.Common.ProductInformation.Repository
{
    /// <summary>
    /// The products of this suite. CloudShell and ValraLor (either spelling) ship the CloudShell suite's products;
    /// None and False are brands with no products of their own (a product can still be asked for under them).
    /// </summary>
    public class BrandedProductRepository : IBrandedProductRepository
    {
        public IBrandedProduct GetBrandedProduct(ProductId productId, BrandName brandName)
        {
            return new BrandedProduct(ProductDefinition.Get(productId), brandName);
        }

        public IEnumerable<IBrandedProduct> GetBrandedProducts(BrandName brandName)
        {
            return GetBrandInfo(brandName).Products.Select(productId => GetBrandedProduct(productId, brandName)).ToArray();
        }

        public IBrandInformation GetBrandInfo(BrandName brandName)
        {
            switch (brandName)
            {
                case BrandName.CloudShell:
                    return new CloudShellBrandInformation();
                case BrandName.ValraLor:
                    return new BrandInformation(brandName, new CloudShellBrandInformation().Products);
                default:
                    return new BrandInformation(brandName, Enumerable.Empty<ProductId>());
            }
        }

        private sealed class BrandInformation : IBrandInformation
        {
            private readonly ProductId[] m_Products;

            public BrandInformation(BrandName brandName, IEnumerable<ProductId> products)
            {
                BrandName = brandName;
                m_Products = products.ToArray();
            }

            public BrandName BrandName { get; private set; }

            public IEnumerable<ProductId> Products
            {
                get { return m_Products; }
            }
        }
    }
}
