/*
 * Decodes each stream passed to ConvertStreamToAscii as an image and converts it with
 * AniGifToAscii into a jagged string array. The image is disposed right after conversion, and the
 * stream is left for the caller to close.
 */
using System.IO;
using System.Drawing;
using System.Linq.Expressions;
using System;
using System.Diagnostics.CodeAnalysis;
using RaltaZa.Helpers;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.Ascii
{
    internal class AsciiGifLibrary : AsciiLibraryBase
    {
        private readonly AniGifToAscii m_AniGifToAscii = new AniGifToAscii();

        public AsciiGifLibrary()
            : base("Gifs")
        {
        }

        protected override string[][] ConvertStreamToAscii(Stream resourceStream)
        {
            using (var image = Image.FromStream(resourceStream))
            {
                return m_AniGifToAscii.Convert(image);
            }
        }
    }
}
