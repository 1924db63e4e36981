/*
 * Passes branded setup products through unchanged and keeps only the first brandless entry for
 * each product id.
 */
using ValraLor.Infrastructure.Common.ConfigWizard;
using System.Collections.Generic;
using System.Linq;

namespace RaltaZa.Blocks.Setups
{
    public static class SetupProductInfoExtensions
    {
        public static IEnumerable<SetupProductInfo> DistinctBrandlessProducts(this IEnumerable<SetupProductInfo> setupProductInfos)
        {
            foreach (SetupProductInfo setupProductInfo in setupProductInfos.Where(x => !x.BrandedProduct.IsBrandless))
            {
                yield return setupProductInfo;
            }

            // Branded items are all yielded before any brandless ones, so input order is not kept
            // across the two kinds, and the source is enumerated twice.
            foreach (IGrouping<ProductId, SetupProductInfo> group in setupProductInfos.Where(x => x.BrandedProduct.IsBrandless).GroupBy(x => x.BrandedProduct.ProductId))
            {
                yield return group.First();
            }
        }
    }
}
