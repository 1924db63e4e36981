/*
 * Checks files for change between a new path and an old path.
 */
namespace RaltaZa.Blocks.TfsCheckIn
{
    public interface ITfsCheckInBlock
    {
        void CheckFilesForChange(string newPath, string oldPath);
    }
}
