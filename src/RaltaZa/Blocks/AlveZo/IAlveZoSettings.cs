/*
 * Read-only settings: a working directory, a source file name, a pitcher destination path and an
 * IgnoreCheckout flag.
 */
namespace RaltaZa.Blocks.AlveZo
{
    public interface IAlveZoSettings
    {
        string WorkingDirectory { get; }
        string SourceFileName { get; }
        string PitcherDestinationPath { get; }
        bool IgnoreCheckout { get; }
    }
}
