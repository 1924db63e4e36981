// Stand-in for SystemWrapper.IO.FileWrap: IFile over System.IO.File.
using System.IO;
using SystemInterface.IO;

namespace SystemWrapper.IO
{
    /// <summary>
    /// Wraps only three File calls, unlike SystemWrapper's FileWrap.
    /// </summary>
    public class FileWrap : IFile
    {
        public bool Exists(string path)
        {
            return File.Exists(path);
        }

        public string ReadAllText(string path)
        {
            return File.ReadAllText(path);
        }

        public void WriteAllText(string path, string contents)
        {
            File.WriteAllText(path, contents);
        }
    }
}
