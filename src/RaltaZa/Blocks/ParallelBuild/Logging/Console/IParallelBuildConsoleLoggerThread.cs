/*
 * Start receives ParallelBuildConsoleLogger's RefreshProgress as its callback, and Stop is called
 * once the build ends; Joke and Ascii are read on every refresh.
 */
using System;
using System.Text;
using RaltaZa.Blocks.ParallelBuild.Logging.Console.Ascii;
using RaltaZa.Blocks.ParallelBuild.Logging.Console.JokesAndTips;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console
{
    public interface IParallelBuildConsoleLoggerThread
    {
        void Start(Action refreshProgress);
        void Stop();

        string Joke { get; }
        string[] Ascii { get; }
    }
}
