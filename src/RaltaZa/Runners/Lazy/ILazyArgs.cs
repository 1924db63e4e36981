/*
 * Build settings plus a settable raw argument string, a catalog path and a verbose flag.
 */
namespace RaltaZa.Runners.Lazy
{
    public interface ILazyArgs : IBuildInfo
    {
        string Args { get; set; }
        
        string CatalogPath { get; }
        
        bool Verbose { get; }
    }
}
