/*
 * Acts on the product and mode arrays that ILazyArgsManager.Parse yields, using a catalog path.
 */
using RaltaZa.Runners.Lazy.Products;

namespace RaltaZa.Runners.Lazy
{
    public interface ILazyManager
    {
        void Do(ILazyProduct[] products, LazyMode[] modes, string catalogPath);
    }
}
