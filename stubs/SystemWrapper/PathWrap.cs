// Stand-in for SystemWrapper.IO.PathWrap: IPath over System.IO.Path.
using System.IO;
using SystemInterface.IO;

namespace SystemWrapper.IO
{
    /// <summary>
    /// Wraps two Path calls only, unlike SystemWrapper.
    /// </summary>
    public class PathWrap : IPath
    {
        public string GetTempPath()
        {
            return Path.GetTempPath();
        }

        public string GetRandomFileName()
        {
            return Path.GetRandomFileName();
        }
    }
}
