/*
 * Splits an argument string into product and mode arrays; both out values must be assigned before
 * a normal return.
 */
using RaltaZa.Runners.Lazy.Products;

namespace RaltaZa.Runners.Lazy
{
    public interface ILazyArgsManager
    {
        void Parse(string args,out ILazyProduct[] products, out LazyMode[] modes);
    }
}
