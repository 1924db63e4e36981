/*
 * Turns a directory path into an IDirectoryInfo by wrapping it in DirectoryInfoWrap, so callers
 * work through the interface.
 */
using SystemInterface.IO;
using SystemWrapper.IO;

namespace RaltaZa.Runners.PermissionTestParser
{
    public class DirectoryInfoFactory: IDirectoryInfoFactory
    {
        public IDirectoryInfo CreateDirectoryInfo(string directoryPath)
        {
            return new DirectoryInfoWrap(directoryPath);
        }
    }
}
