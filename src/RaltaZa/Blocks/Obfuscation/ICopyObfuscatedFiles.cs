/*
 * Execute takes an array of destination paths and an array of file names.
 */
namespace RaltaZa.Blocks.Obfuscation
{
    public interface ICopyObfuscatedFiles
    {
        void Execute(string[] obfuscatedFilesDestinationPath, string[] obfuscatedFileList);
    }
}
