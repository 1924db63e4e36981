/*
 * Exposes one string array named CurrentFrame.
 */
namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.Ascii
{
    public interface IAsciiSwitcher
    {
        string[] CurrentFrame { get; }
    }
}
