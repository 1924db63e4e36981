/*
 * Holds one named animation as its frames, each frame an array of text rows, set once at
 * construction.
 */
namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.Ascii
{
    internal class AsciiFile
    {
        public string Name { get; private set; }

        public string[][] Frames { get; private set; }

        public AsciiFile(string name, string[][] frames)
        {
            Name = name;
            Frames = frames;
        }
    }
}
