using System;
using System.IO;
using System.Linq;

namespace RaltaZa.Blocks.InstallationFlow
{
    public class InstallationFlowBlock : IInstallationFlowBlock
    {
        public void CopyFiles(string fileName, string sourcePath, string targetPath)
        {
            DirectoryInfo dir = new DirectoryInfo(sourcePath);
            // Throws DirectoryNotFoundException when sourcePath does not exist and
            // InvalidOperationException when it holds no files, so nothing is copied in either
            // case.
            FileInfo file = dir.GetFiles().OrderByDescending(f => f.LastWriteTime).First();
            string filename = file.FullName;

            // Use Path class to manipulate file and directory paths.
            string sourceFile = System.IO.Path.Combine(sourcePath, fileName);
            string destFile = System.IO.Path.Combine(targetPath, fileName);

            // To copy a folder's contents to a new location:
            // Create a new target folder.
            // If the directory already exists, this method does not create a new directory.
            if (!System.IO.Directory.Exists(targetPath))
            {
                System.IO.Directory.CreateDirectory(targetPath);
            }

            // To copy a file to another location and 
            // overwrite the destination file if it already exists.
            System.IO.File.Copy(sourceFile, destFile, true);

            // To copy all the files in one directory to another directory.
            // Get the files in the source folder. (To recursively iterate through
            // all subfolders under the current directory, see
            // "How to: Iterate Through a Directory Tree.")
            // Note: Check for target path was performed previously
            //       in this code sample.
            if (System.IO.Directory.Exists(sourcePath))
            {
                // Only top-level files are copied and subfolders are ignored, so the named file
                // copied above is copied again in this loop.
                string[] files = System.IO.Directory.GetFiles(sourcePath);

                // Copy the files and overwrite destination files if they already exist.
                foreach (string s in files)
                {
                    // Use static Path methods to extract only the file name from the path.
                    fileName = System.IO.Path.GetFileName(s);
                    if (fileName == null)
                    {
                        continue;
                    }
                    destFile = System.IO.Path.Combine(targetPath, fileName);
                    // Overwrite is true, so same-named files in targetPath are replaced, while
                    // files that exist only in targetPath stay in place.
                    System.IO.File.Copy(s, destFile, true);
                }
            }
            else
            {
                Console.WriteLine("Source path does not exist!");
            }
        }
    }
}
