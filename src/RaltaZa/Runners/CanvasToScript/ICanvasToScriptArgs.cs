/*
 * Build settings plus the path of a changed-files file and a comment.
 */
namespace RaltaZa.Runners.CanvasToScript
{
    public interface ICanvasToScriptArgs : IBuildInfo
    {
        string ChangedFilesFilePath { get; }
        string Comment { get; }
    }
}
