// Stand-in for SystemWrapper.IO.DirectoryWrap: IDirectory over System.IO.Directory.
using System.IO;
using SystemInterface.IO;

namespace SystemWrapper.IO
{
    /// <summary>
    /// Wraps just four Directory calls, unlike SystemWrapper's fuller DirectoryWrap.
    /// </summary>
    public class DirectoryWrap : IDirectory
    {
        public bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        public string[] GetDirectories(string path, string searchPattern)
        {
            return Directory.GetDirectories(path, searchPattern);
        }

        public string[] GetFileSystemEntries(string path)
        {
            return Directory.GetFileSystemEntries(path);
        }

        public string[] GetFileSystemEntries(string path, string searchPattern)
        {
            return Directory.GetFileSystemEntries(path, searchPattern);
        }
    }
}
