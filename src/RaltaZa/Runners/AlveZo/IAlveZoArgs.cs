/*
 * Package path, name and relative path with a checkout-ignore flag; unlike most argument
 * interfaces here, it does not extend IBuildInfo.
 */
namespace RaltaZa.Runners.AlveZo
{
    public interface IAlveZoArgs
    {
        string PackagePath { get; }
        string PitcherRelativePath { get; }
        string PackageName { get; }
        bool IgnoreCheckout { get; }
    }
}
