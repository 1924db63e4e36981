/*
 * Frost product for the lazy runner, with shortcut "fr", "console" as its run argument and empty
 * silent-config arguments. Silent configuration goes through the base config executable, while
 * interactive configuration uses the config service page instead.
 */
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.Lazy.Products
{
    public class Frost : LazyProductBase, IFrost
    {
        public Frost(ILazyProductDependencies productDependencies) : base(productDependencies)
        {
        }

        protected override ProductId ProductId
        {
            get { return ProductId.Frost; }
        }

        public override string Shortcut
        {
            get { return "fr"; }
        }

        protected override string ConfigSilentArguments
        {
            get { return ""; }
        }

        public override string RunArguments
        {
            get { return "console"; }
        }

        /// <summary>
        /// The interactive path never runs the base config executable. It makes sure the config
        /// service is running and opens its page only when this call started the service, so a
        /// service that was already running gets no new page. On this path debug and waitForExit
        /// have no effect.
        /// </summary>
        public override void Configure(bool silent, bool debug, bool waitForExit = true)
        {
            if (silent)
            {
                base.Configure(true, debug, waitForExit);
                return;
            }

            var startedConfigService = Config2Helper.RunServiceIfNeeded();
            if(startedConfigService) Config2Helper.OpenConfigPage(ProductId);

        }
    }
}
