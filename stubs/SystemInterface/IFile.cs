// Stand-in for SystemInterface.IO.IFile: the System.IO.File calls RaltaZa makes, as an interface.
namespace SystemInterface.IO
{
    public interface IFile
    {
        bool Exists(string path);

        string ReadAllText(string path);

        void WriteAllText(string path, string contents);
    }
}
