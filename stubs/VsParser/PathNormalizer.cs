// Stand-in for VsParser's path handling: Visual Studio files write paths with backslashes.
using System.IO;

namespace VsParser
{
    internal static class PathNormalizer
    {
        public static string ToOsSeparators(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            return path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
