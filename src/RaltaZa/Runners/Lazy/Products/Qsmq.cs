/*
 * Lazy product selected by "mq" and mapped to ProductId.WcfInstallerMq; all other behaviour is
 * inherited from LazyProductBase.
 */
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.Lazy.Products
{
    public class Qsmq : LazyProductBase, IQsmq
    {
        public Qsmq(ILazyProductDependencies productDependencies) : base(productDependencies) { }

        protected override ProductId ProductId
        {
            get { return ProductId.WcfInstallerMq; }
        }

        public override string Shortcut
        {
            get { return "mq"; }
        }
    }
}
