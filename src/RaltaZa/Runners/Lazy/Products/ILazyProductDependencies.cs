/*
 * Bundles what a product needs in one object: the branded product repository, the copy-to-drop
 * block, the lazy arguments and the config helper.
 */
using ValraLor.Infrastructure.Common.ProductInformation.Repository;
using RaltaZa.Blocks.Setups;
using RaltaZa.Runners.Lazy.Config2;

namespace RaltaZa.Runners.Lazy.Products
{
    public interface ILazyProductDependencies
    {
        IBrandedProductRepository BrandedProductsRepository { get; }
        ICopyFilesToDropBlock CopyFilesToDropBlock { get; }
        ILazyArgs LazyArgs { get; }
        IConfig2Helper Config2Helper { get; }
    }
}
