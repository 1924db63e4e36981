/*
 * Lazy product selected by "qs". It runs with "console" and adds a database option to its
 * configuration arguments when a Db value was given.
 */
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.Lazy.Products
{
    public class TorlatoServer : LazyProductBase, ITorlatoServer
    {
        private readonly IServerOptions m_Options;

        public TorlatoServer(ILazyProductDependencies productDependencies, IServerOptions options) : base(productDependencies)
        {
            m_Options = options;
        }

        protected override ProductId ProductId
        {
            get { return ProductId.TorlatoServer; }
        }

        public override string RunArguments
        {
            get
            {
                return "console";
            }
        }

        public override string Shortcut
        {
            get { return "qs"; }
        }

        protected override string ConfigArguments
        {
            get { return DbArgs; }
        }

        protected override string ConfigSilentArguments
        {
            get { return "/silent " + DbArgs; }
        }

        private string DbArgs
        {
            // With Db set to X this yields "/Db:X", so silent configuration gets "/silent /Db:X".
            // With Db null or empty the option is dropped, leaving "/silent " with a trailing
            // space.
            get { return !string.IsNullOrEmpty(m_Options.Db) ? "/Db:" + m_Options.Db : ""; }
        }
    }
}
