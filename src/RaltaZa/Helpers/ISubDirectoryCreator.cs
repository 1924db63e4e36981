/*
 * Creates a directory from a rooted path and a relative path, returning a string.
 */
namespace RaltaZa.Helpers
{
    public interface ISubDirectoryCreator
    {
        string CreateDirectory(string rootedPath, string relativePath);
    }
}
