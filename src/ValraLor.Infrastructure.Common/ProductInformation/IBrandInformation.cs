using System.Collections.Generic;
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace ValraLor.Infrastructure.Common.ProductInformation
{
    /// <summary>
    /// A brand and the products built under it.
    /// </summary>
    public interface IBrandInformation
    {
        BrandName BrandName { get; }

        IEnumerable<ProductId> Products { get; }
    }
}
