/*
 * Exposes a single Root string.
 */
using RaltaZa.Runners.Lazy.Products;

namespace RaltaZa.Runners.Lazy
{
    public interface IRootFolderOption
    {
        string Root { get; }
    }
}
