/*
 * Read-only record of one changed files list entry: the path relative to the solution root, its
 * change status and the revision text.
 */
namespace RaltaZa.Runners.CanvasToScript.Domain
{
    public class ChangedFile : IChangedFile
    {
        public ChangedFile(string relativeFilePath, FileChangeStatus changeStatus, string changesetNumber)
        {
            RelativeFilePath = relativeFilePath;
            ChangeStatus = changeStatus;
            ChangesetNumber = changesetNumber;
        }

        public string RelativeFilePath { get; private set; }
        public FileChangeStatus ChangeStatus { get; private set; }
        public string ChangesetNumber { get; private set; }
    }
}
