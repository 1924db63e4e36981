using System;
using System.IO;

namespace RaltaZa.Tests
{
    /// <summary>
    /// A folder under the temp path that is deleted with the test.
    /// </summary>
    public sealed class TempFolder : IDisposable
    {
        public TempFolder()
        {
            // "N" formats the GUID as 32 hex digits without hyphens, a fresh name for each
            // instance.
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public string Path { get; private set; }

        public string Write(string relativePath, string text)
        {
            var path = System.IO.Path.Combine(Path, relativePath);
            // Missing parent folders of the file are created first.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>A symbolic link at linkPath to target (both relative to the folder unless rooted).</summary>
        public void Link(string linkPath, string target)
        {
            var link = System.IO.Path.Combine(Path, linkPath);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(link));
            // Needs a Unix ln, and the target is passed to it unchanged.
            System.Diagnostics.Process.Start("ln", string.Format("-s \"{0}\" \"{1}\"", target, link)).WaitForExit();
        }

        public void Dispose()
        {
            // Deletes the folder and everything under it.
            Directory.Delete(Path, true);
        }
    }
}
