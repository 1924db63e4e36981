/*
 * Entry point for a lazy session: it splits the raw arguments into products and modes through the
 * args manager, then hands them, with the catalog path, to the lazy manager.
 */
using RaltaZa.Runners.Lazy.Products;

namespace RaltaZa.Runners.Lazy
{
    public class LazyRunner : IRunner
    {
        private readonly ILazyArgs m_Args;
        private readonly ILazyArgsManager m_ArgsManager;
        private readonly ILazyManager m_LazyManager;

        public LazyRunner(ILazyArgs args, ILazyArgsManager lazyArgsManager, ILazyManager lazyManager)
        {
            m_Args = args;
            m_ArgsManager = lazyArgsManager;
            m_LazyManager = lazyManager;
        }

        public void Execute()
        {
            ILazyProduct[] products;
            LazyMode[] modes;
            // Parse must run first, because Do receives its products and modes through these out
            // parameters.
            m_ArgsManager.Parse(m_Args.Args, out products, out modes);
            m_LazyManager.Do(products, modes, m_Args.CatalogPath);
        }

        public string Name
        {
            // Reports the runtime type name, so a subclass would report its own name.
            get { return GetType().Name; }
        }
    }
}
