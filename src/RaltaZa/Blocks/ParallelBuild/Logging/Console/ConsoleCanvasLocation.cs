/*
 * Defines four canvas locations numbered 1 to 4 and two text modes; ParallelBuildConsoleLogger
 * uses Wrap only for the joke at Second and Cut everywhere else.
 */
using RaltaZa.Blocks.ParallelBuild.Logging.Console.Ascii;
using RaltaZa.Blocks.ParallelBuild.Logging.Console.JokesAndTips;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console
{
    internal enum ConsoleCanvasLocation
    {
        First = 1,
        Second = 2,
        Third = 3,
        Forth = 4
    }

    internal enum ConsoleCanvasMode
    {
        Cut,
        Wrap
    }
}
