/*
 * Rotation in quarter turns: 0 is the default, and 1 to 3 are 90, 180 and 270 degrees clockwise.
 */
namespace RaltaZa.Blocks.Agent.ScreenResolution
{
    internal enum Orientation
    {
        Default = 0,
        Clockwise90 = 1,
        Clockwise180 = 2,
        Clockwise270 = 3
    }
}
