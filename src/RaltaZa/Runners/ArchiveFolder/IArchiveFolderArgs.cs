/*
 * Build settings plus source folders, held as one string, and a target root.
 */
namespace RaltaZa.Runners.ArchiveFolder
{
    public interface IArchiveFolderArgs : IBuildInfo
    {
        string SourceFolders { get; }
        string TargetRootFolder { get; }
    }
}
