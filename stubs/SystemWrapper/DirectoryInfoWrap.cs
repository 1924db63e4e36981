// Stand-in for SystemWrapper.IO.DirectoryInfoWrap: IDirectoryInfo over System.IO.DirectoryInfo.
using System.IO;
using SystemInterface.IO;

namespace SystemWrapper.IO
{
    /// <summary>
    /// Offers only Create, unlike SystemWrapper's DirectoryInfoWrap.
    /// </summary>
    public class DirectoryInfoWrap : IDirectoryInfo
    {
        private readonly DirectoryInfo m_DirectoryInfo;

        public DirectoryInfoWrap(string path)
        {
            m_DirectoryInfo = new DirectoryInfo(path);
        }

        public void Create()
        {
            m_DirectoryInfo.Create();
        }
    }
}
