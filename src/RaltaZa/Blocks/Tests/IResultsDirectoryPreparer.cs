/*
 * PrepareResultsDirectory takes one directory path and returns nothing.
 */
namespace RaltaZa.Blocks.Tests
{
    public interface IResultsDirectoryPreparer
    {
        void PrepareResultsDirectory(string path);
    }
}
