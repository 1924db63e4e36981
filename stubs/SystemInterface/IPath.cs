// Stand-in for SystemInterface.IO.IPath: the System.IO.Path calls RaltaZa makes, as an interface.
namespace SystemInterface.IO
{
    public interface IPath
    {
        string GetTempPath();

        string GetRandomFileName();
    }
}
