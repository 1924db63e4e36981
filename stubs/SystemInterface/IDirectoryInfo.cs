// Stand-in for SystemInterface.IO.IDirectoryInfo: the System.IO.DirectoryInfo calls RaltaZa makes, as an interface.
namespace SystemInterface.IO
{
    public interface IDirectoryInfo
    {
        void Create();
    }
}
