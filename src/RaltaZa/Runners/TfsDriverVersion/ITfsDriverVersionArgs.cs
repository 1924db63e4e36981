/*
 * Solution root and a changed-files file path, without IBuildInfo.
 */
namespace RaltaZa.Runners.TfsDriverVersion
{
    public interface ITfsDriverVersionArgs
    {
        string SolutionRoot { get; }
        string ChangedFilesFilePath { get; }
    }
}
