using System.Collections.Generic;
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace ValraLor.Infrastructure.Common.ProductInformation.Repository
{
    public interface IBrandedProductRepository
    {
        IBrandedProduct GetBrandedProduct(ProductId productId, BrandName brandName);

        /// <summary>The products of the brand (see <see cref="GetBrandInfo"/>), each bound to the brand.</summary>
        IEnumerable<IBrandedProduct> GetBrandedProducts(BrandName brandName);

        IBrandInformation GetBrandInfo(BrandName brandName);
    }
}
