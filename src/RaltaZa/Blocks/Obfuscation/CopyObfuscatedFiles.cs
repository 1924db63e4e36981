using System.IO;

namespace RaltaZa.Blocks.Obfuscation
{
    /// <summary>
    /// Copies each obfuscated assembly over the original in every destination folder.
    /// </summary>
    public class CopyObfuscatedFiles : ICopyObfuscatedFiles
    {
        public void Execute(string[] obfuscatedFilesDestinationPath, string[] obfuscatedFileList)
        {
            foreach (var destination in obfuscatedFilesDestinationPath)
                foreach (var file in obfuscatedFileList)
                    File.Copy(file, Path.Combine(destination, Path.GetFileName(file)), true);
        }
    }
}
