// Stand-in for SystemInterface.IO.IDirectory: the System.IO.Directory calls RaltaZa makes, as an interface.
namespace SystemInterface.IO
{
    public interface IDirectory
    {
        bool Exists(string path);

        string[] GetDirectories(string path, string searchPattern);

        string[] GetFileSystemEntries(string path);

        string[] GetFileSystemEntries(string path, string searchPattern);
    }
}
