/*
 * Build settings plus a settable file path.
 */
namespace RaltaZa.Runners.PitcherPush
{
    public interface IPitcherPushArgs : IBuildInfo
    {
        string FilePath { get; set; }
    }
}
