/*
 * Exposes a single Data string.
 */
using RaltaZa.Runners.Lazy.Products;

namespace RaltaZa.Runners.Lazy
{
    public interface ISetupOptions
    {
        string Data { get; }
    }
}
