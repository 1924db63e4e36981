/*
 * Lazy product for the execution server, selected by "ex". Apart from the shortcut and ProductId,
 * it only overrides RunArguments so the server starts with "console", leaving everything else to
 * LazyProductBase.
 */
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.Lazy.Products
{
    public class ExecutionServer : LazyProductBase, IExecutionServer
    {
        public ExecutionServer(ILazyProductDependencies productDependencies) : base(productDependencies) { }
        protected override ProductId ProductId
        {
            get { return ProductId.ExecutionServer; }
        }

        public override string Shortcut
        {
            get { return "ex"; }
        }

        public override string RunArguments
        {
            get
            {
                return "console";
            }
        }
    }
}
