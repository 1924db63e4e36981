/*
 * Returns a fixed 32-bit Program Files path: the (x86) folder on 64-bit Windows, otherwise the
 * plain one.
 */
using Environment = System.Environment;

namespace RaltaZa.Blocks.DevEnv
{
    public class ProgramFilesDirectoryRetriever : IProgramFilesDirectoryRetriever
    {
        public string GetProgramFilesFolder()
        {
            return Environment.Is64BitOperatingSystem ? @"C:\Program Files (x86)" : @"C:\Program Files";
        }
    }
}
