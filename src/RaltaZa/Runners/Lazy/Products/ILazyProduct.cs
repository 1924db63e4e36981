/*
 * A product known by shortcut, name and alias, with a run file and arguments, that can be copied
 * to a drop, configured and run.
 */
using ValraLor.Infrastructure.Common.ProductInformation.Repository;
using RaltaZa.Blocks.Setups;

namespace RaltaZa.Runners.Lazy.Products
{
    public interface ILazyProduct
    {
        string Shortcut { get; }
        string Name { get; }
        string RunFilename { get; }
        string RunArguments { get; }
        string Alias { get; }
        void CopyToDrop();
        /// <summary>
        /// waitForExit defaults to true when called through this interface, since defaults bind at
        /// the call site.
        /// </summary>
        void Configure(bool silent, bool debug, bool waitForExit = true);
        void Run(bool debug);
    }
}
