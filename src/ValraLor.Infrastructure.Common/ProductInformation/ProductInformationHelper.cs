using ValraLor.Infrastructure.Common.ConfigWizard;
using ValraLor.Infrastructure.Common.ProductInformation.Repository;

namespace ValraLor.Infrastructure.Common.ProductInformation
{
    public static class ProductInformationHelper
    {
        private static readonly IBrandedProductRepository m_Repository = new BrandedProductRepository();

        /// <summary>
        /// The product as built for the brand (same as <see cref="IBrandedProductRepository.GetBrandedProduct"/>).
        /// </summary>
        public static IBrandedProduct GetProduct(ProductId productId, BrandName brandName)
        {
            return m_Repository.GetBrandedProduct(productId, brandName);
        }
    }
}
