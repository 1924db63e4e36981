/*
 * Wraps a directory path in a SystemInterface IDirectoryInfo.
 */
using SystemInterface.IO;

namespace RaltaZa.Runners.PermissionTestParser
{
    public interface IDirectoryInfoFactory
    {
        IDirectoryInfo CreateDirectoryInfo(string directoryPath);
    }
}
