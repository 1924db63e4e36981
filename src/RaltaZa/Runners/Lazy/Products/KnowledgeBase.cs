/*
 * Knowledge-base product for the lazy runner, which adds an optional root-folder option to its run
 * arguments and takes everything else from the base class.
 */
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.Lazy.Products
{
    public class KnowledgeBase : LazyProductBase, IKnowledgeBase
    {
        private readonly IRootFolderOption m_RootFolderOption;

        public KnowledgeBase(ILazyProductDependencies productDependencies, IRootFolderOption rootFolderOption)
            : base(productDependencies)
        {
            m_RootFolderOption = rootFolderOption;
        }

        protected override ProductId ProductId
        {
            get { return ProductId.KnowledgeBase; }
        }

        public override string Shortcut
        {
            get { return "kb"; }
        }

        public override string RunArguments
        {
            // A Root of C:\kb gives "/root=C:\kb", and a null or empty Root passes no argument at
            // all.
            get { return string.IsNullOrEmpty(m_RootFolderOption.Root) ? string.Empty : "/root=" + m_RootFolderOption.Root; }
        }

    }
}
