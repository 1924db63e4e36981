using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using RaltaZa.Blocks.ParallelBuild.Logging.Console.Ascii;
using RaltaZa.Runners.AsciiPreview;
using RaltaZa.Runners.Ding;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class ConsoleRunnerTests
    {
        [Fact]
        public void Ding_OnAndOffPersistTheFlagInTheUsersEnvironment()
        {
            // Null means the value did not exist, which the finally block turns back into a
            // deletion.
            var previous = ReadDingFlag();
            try
            {
                RunManager.GetRunner(new DingArgs { On = true }, typeof(DingRunner)).Execute();
                Assert.Equal("True", ReadDingFlag());

                RunManager.GetRunner(new DingArgs { Off = true }, typeof(DingRunner)).Execute();
                Assert.Equal("False", ReadDingFlag());

                // Neither On nor Off is set and nothing is asserted afterwards, so this only
                // requires the call to finish without throwing.
                RunManager.GetRunner(new DingArgs(), typeof(DingRunner)).Execute();
            }
            finally
            {
                using (var key = Registry.CurrentUser.CreateSubKey("Environment"))
                {
                    // Passing false makes DeleteValue skip the exception it would otherwise throw
                    // when the value is already absent.
                    if (previous == null) key.DeleteValue("QsDing", false);
                    else key.SetValue("QsDing", previous);
                }
            }
        }

        [Fact]
        public void AsciiPreview_DrawsTheNamedAnimationUntilALineIsEntered()
        {
            // a console of fewer than 80 buffer rows (or none, when redirected) gets the drawer's notice instead of the frames
            var expected = Console.BufferHeight >= 80 ? "|  /  |" : "Screen Buffer Size";
            var output = new StringWriter();
            // Both originals are kept so finally can put them back; otherwise later tests would
            // read from this reader and write into this StringWriter.
            var input = Console.In;
            var console = Console.Out;
            // The reader is given the same StringWriter the runner writes to, so it can watch for
            // the expected text.
            Console.SetIn(new LineOnceWrittenReader(output, expected));
            Console.SetOut(output);
            try
            {
                RunManager.GetRunner(new AsciiPreviewArgs { AsciiName = "spinner" }, typeof(AsciiPreviewRunner)).Execute();
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(console);
            }

            Assert.Contains(expected, output.ToString());
        }

        [Fact]
        public void AsciiLibraries_LoadTheShippedAnimationAndGifFrameByFrame()
        {
            var spinner = new AniAsciiLibrary().Files.Single(f => f.Name == "Spinner");
            var bar = new AsciiGifLibrary().Files.Single(f => f.Name == "Bar");

            // Index 1 is the second frame, and each frame is an array of its lines.
            Assert.Equal(new[] { "  +-----+", "  |  /  |", "  +-----+" }, spinner.Frames[1]);
            Assert.Equal(4, bar.Frames.Length);
            Assert.Equal("############      ######", bar.Frames[2][3]);
        }

        private static string ReadDingFlag()
        {
            using (var key = Registry.CurrentUser.OpenSubKey("Environment"))
            {
                // OpenSubKey returns null when the key is absent, and "as string" yields null for
                // a missing or non-string value.
                return key == null ? null : key.GetValue("QsDing") as string;
            }
        }

        /// <summary>Enters a line once the text is written (or after 10 s).</summary>
        private sealed class LineOnceWrittenReader : TextReader
        {
            private readonly StringWriter m_Output;
            private readonly string m_Text;

            public LineOnceWrittenReader(StringWriter output, string text)
            {
                m_Output = output;
                m_Text = text;
            }

            public override string ReadLine()
            {
                // Polls at most 100 times, 100 ms apart (about 10 s), then returns an empty line
                // either way, so a run that never draws the text still ends and the assertion
                // reports it.
                for (var i = 0; i < 100 && !m_Output.ToString().Contains(m_Text); i++)
                    Thread.Sleep(100);
                return string.Empty;
            }
        }
    }
}
