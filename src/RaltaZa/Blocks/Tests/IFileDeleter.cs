/*
 * DeleteFile takes one file path and returns nothing.
 */
namespace RaltaZa.Blocks.Tests
{
    public interface IFileDeleter
    {
        void DeleteFile(string filePath);
    }
}
