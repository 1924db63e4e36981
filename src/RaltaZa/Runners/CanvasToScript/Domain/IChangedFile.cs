/*
 * A relative file path with its change status and changeset number string.
 */
namespace RaltaZa.Runners.CanvasToScript.Domain
{
    public interface IChangedFile
    {
        string RelativeFilePath { get; }
        FileChangeStatus ChangeStatus { get; }
        string ChangesetNumber { get; }
    }
}
