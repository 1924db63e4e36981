/*
 * Registers the driver builder as a lazy product selected by "dr". The ProductId override tells
 * LazyProductBase which product this is, and all other behaviour is inherited.
 */
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.Lazy.Products
{
    public class DriverBuilder : LazyProductBase, IDriverBuilder
    {
        public DriverBuilder(ILazyProductDependencies productDependencies) : base(productDependencies) { }
        protected override ProductId ProductId
        {
            get { return ProductId.DriverBuilder; }
        }

        public override string Shortcut
        {
            get { return "dr"; }
        }
    }
}
