/*
 * Configuration wizard product, which runs its executable in console mode like the other lazy
 * products and then opens the config host address.
 */
using System.Diagnostics;
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.Lazy.Products
{
    public class MainConfigWizard : LazyProductBase, IMainConfigWizard
    {
        public MainConfigWizard(ILazyProductDependencies productDependencies) : base(productDependencies)
        {
        }

        protected override ProductId ProductId
        {
            get { return ProductId.QsConfig; }
        }

        public override string Shortcut
        {
            get { return "co"; }
        }

        protected override string ConfigSilentArguments
        {
            get { return ""; }
        }

        public override string RunArguments
        {
            get { return "console"; }
        }

        public override void Run(bool debug)
        {
            base.Run(debug);
            // The page opens straight after the process starts, without waiting for it. If the
            // product has no executable, the base Run returns early and only the page opens.
            Process.Start(Config2Helper.ConfigHostApiAddress);
        }
    }
}
