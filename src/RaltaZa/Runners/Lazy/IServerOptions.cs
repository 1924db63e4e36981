/*
 * Exposes a single Db string.
 */
using RaltaZa.Runners.Lazy.Products;

namespace RaltaZa.Runners.Lazy
{
    public interface IServerOptions
    {
        string Db { get; }
    }
}
