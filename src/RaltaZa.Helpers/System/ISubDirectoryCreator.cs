namespace RaltaZa.Helpers.System
{
    public interface ISubDirectoryCreator
    {
        string CreateDirectory(string rootedPath, string relativePath);
    }
}
