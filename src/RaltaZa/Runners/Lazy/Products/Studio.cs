/*
 * Lazy product selected by "st" and mapped to ProductId.StudioWeb.
 */
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.Lazy.Products
{
    public class Studio : LazyProductBase, IStudio
    {
        /// <summary>
        /// Exposed as a constant so the shortcut can be read without an instance.
        /// </summary>
        public const string StudioShortcut = "st";
        public Studio(ILazyProductDependencies productDependencies) : base(productDependencies) { }
        protected override ProductId ProductId
        {
            get { return ProductId.StudioWeb; }
        }

        public override string Shortcut
        {
            get { return StudioShortcut; }
        }
    }
}
