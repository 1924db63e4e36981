/*
 * Lazy product for the resource manager, selected by "rm". Only its identity is declared here;
 * building, configuring and running come from LazyProductBase.
 */
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.Lazy.Products
{
    public class ResourceManager : LazyProductBase, IResourceManager
    {
        public ResourceManager(ILazyProductDependencies productDependencies)
            : base(productDependencies) { }

        protected override ProductId ProductId
        {
            get { return ProductId.ResourceManager; }
        }

        public override string Shortcut
        {
            get { return "rm"; }
        }
    }
}
