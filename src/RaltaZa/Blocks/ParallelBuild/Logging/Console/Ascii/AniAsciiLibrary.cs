/*
 * Loads text animations from the "AniAscii" embedded resources. Each resource is plain text whose
 * frames are separated by lines reading [FRAME-END]. The base class finds the resources and calls
 * ConvertStreamToAscii once for each.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.Ascii
{
    internal class AniAsciiLibrary : AsciiLibraryBase
    {
        public AniAsciiLibrary() : base("AniAscii")
        {
        }
        
        protected override string[][] ConvertStreamToAscii(Stream resourceStream)
        {
            using (var reader = new StreamReader(resourceStream))
            {
                var fullText = reader.ReadToEnd();
                return BreakToFrames(fullText);
            }
        }

        /// <summary>
        /// Rows after the last marker are dropped, and two markers in a row produce an empty frame.
        /// e.g. rows a, b, [FRAME-END], c give one frame {a, b}.
        /// </summary>
        private static string[][] BreakToFrames(string text)
        {
            var frames = new List<List<string>>();

            var rows = text.Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.None);

            var currentFrameLines = new List<string>();
            foreach (var row in rows)
            {
                if (row.Trim() == "[FRAME-END]")
                {
                    frames.Add(currentFrameLines);
                    currentFrameLines = new List<string>();
                }
                else
                {
                    currentFrameLines.Add(row);
                }
            }

            return frames.Select(x => x.ToArray()).ToArray();
        }
    }
}
