/*
 * Lazy product selected by "ik" and mapped to ProductId.IStream. It runs with "console" and passes
 * no extra arguments for silent configuration. Interactive configuration is replaced by a call to
 * RunServiceIfNeeded, and the config page opens only when that call returns true.
 */
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.Lazy.Products
{
    public class Ikota : LazyProductBase, IIkota
    {
        public Ikota(ILazyProductDependencies productDependencies) : base(productDependencies) { }

        protected override ProductId ProductId
        {
            get { return ProductId.IStream; }
        }

        public override string Shortcut
        {
            get { return "ik"; }
        }

        public override string RunArguments
        {
            get
            {
                return "console";
            }
        }

        protected override string ConfigSilentArguments
        {
            get
            {
                return string.Empty;
            }
        }

        public override void Configure(bool silent, bool debug, bool waitForExit = true)
        {
            if (silent)
            {
                // Always waits for exit here, whatever waitForExit value was passed in.
                base.Configure(silent, debug, true);
            }
            else // Ikota will open its own config screen after service status check
            {
                var checkForFirstRun = Config2Helper.RunServiceIfNeeded();
                if (checkForFirstRun) Config2Helper.OpenConfigPage(ProductId);
            }
        }
    }
}
