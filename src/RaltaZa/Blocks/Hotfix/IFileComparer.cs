/*
 * CompareFiles returns a bool for a current file path and an original file path.
 */
namespace RaltaZa.Blocks.Hotfix
{
    public interface IFileComparer
    {
        bool CompareFiles(string currentFilePath,string originalFilePath);
    }
}
