/*
 * Plays an animated text picture in the console until the user presses Enter. Execute starts the
 * drawing loop on a thread-pool thread and then blocks on a console read. The loop looks up the
 * picture by name in both libraries, then redraws its frames one after another, each turned into
 * white console lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.ParallelBuild.Logging.Console;
using RaltaZa.Blocks.ParallelBuild.Logging.Console.Ascii;

namespace RaltaZa.Runners.AsciiPreview
{
    [Intercept("LoggingInterceptor")]
    public class AsciiPreviewRunner : IRunner
    {
        private readonly IAsciiPreviewArgs m_Args;

        public AsciiPreviewRunner(IAsciiPreviewArgs args)
        {
            m_Args = args;
        }

        public void Execute()
        {
            // Draw runs on a pool thread, so any exception it throws, including the not-found one,
            // does not reach Execute's caller.
            ThreadPool.QueueUserWorkItem(Draw);
            Console.ReadLine();
        }

        private void Draw(object o)
        {
            var drawer = new ConsoleDrawer();
            var gifLibrary = new AsciiGifLibrary();
            var asciiLibrary = new AniAsciiLibrary();
            var files = gifLibrary.Files.Union(asciiLibrary.Files);
            // The match is a case-insensitive substring of the file name, and SingleOrDefault
            // throws if more than one file matches.
            var ascii = files.SingleOrDefault(x => x.Name.ToLower().Contains(m_Args.AsciiName.ToLower()));
            if(ascii == null) throw  new RaltaZaFailedException("Ascii not found: " + m_Args.AsciiName);
            var index = -1;

            while (true)
            {
                // Starting from -1 makes the first frame 0, so with 3 frames the order is 0, 1, 2,
                // 0, and so on. Frames must not be empty, because a length of zero makes this
                // modulo throw DivideByZeroException.
                index = (index + 1)%ascii.Frames.Length;
                var frame = ascii.Frames[index];
                drawer.Draw(ToConsoleLines(frame));
                Thread.Sleep(100);
            }

        }

        private static ConsoleLine[] ToConsoleLines(string[] frame)
        {
            var consoleLines = new List<ConsoleLine>();
            foreach (var line in frame)
            {
                consoleLines.Add(new ConsoleLine {Line = line, Color = ConsoleColor.White});
            }
            return consoleLines.ToArray();
        }

        public string Name
        {
            get { return GetType().Name; }
        }
    }
}
