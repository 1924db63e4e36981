/*
 * GetProgramFilesFolder returns a folder path as a string.
 */
namespace RaltaZa.Blocks.DevEnv
{
    public interface IProgramFilesDirectoryRetriever
    {
        string GetProgramFilesFolder();
    }
}
