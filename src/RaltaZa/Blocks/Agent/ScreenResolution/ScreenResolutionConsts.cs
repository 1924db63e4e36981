/*
 * Minimum screen size constants: 1280 pixels wide by 768 high.
 */
namespace RaltaZa.Blocks.Agent.ScreenResolution
{
    internal static class ScreenResolutionConsts
    {
        public const int MinimumScreenWidth = 1280;
        public const int MinimumScreenHeight = 768;
    }
}
