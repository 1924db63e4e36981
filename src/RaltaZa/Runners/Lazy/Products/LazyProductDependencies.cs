/*
 * Bundles the services handed to lazy products into one constructor argument: the parsed
 * arguments, the branded product repository, the copy-to-drop block and the config helper. Each
 * property is set once in the constructor and has a private setter, so the bundle does not change
 * after construction.
 */
using RaltaZa.Blocks.Setups;
using RaltaZa.Runners.Lazy.Config2;
using ValraLor.Infrastructure.Common.ProductInformation.Repository;

namespace RaltaZa.Runners.Lazy.Products
{
    public class LazyProductDependencies : ILazyProductDependencies
    {
        public LazyProductDependencies(ILazyArgs lazyArgs, IBrandedProductRepository brandedProductsRepository, ICopyFilesToDropBlock copyFilesToDropBlock, IConfig2Helper config2Helper)
        {
            LazyArgs = lazyArgs;
            BrandedProductsRepository = brandedProductsRepository;
            CopyFilesToDropBlock = copyFilesToDropBlock;
            Config2Helper = config2Helper;
        }

        public ILazyArgs LazyArgs { get; private set; }
        public IConfig2Helper Config2Helper { get; private set; }
        public IBrandedProductRepository BrandedProductsRepository { get; private set; }
        public ICopyFilesToDropBlock CopyFilesToDropBlock { get; private set; }
    }
}
