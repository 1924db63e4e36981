/*
 * Builds a zip in two steps. AddDirectory only records pairs of entry name and source path, and
 * SaveZipFile later reads those files into a new archive. Files are read at save time, so a file
 * deleted in between makes SaveZipFile throw partway through. Entries accumulate over repeated
 * AddDirectory calls and are kept after a save, so saving twice writes the same files again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace ValraLor.Infrastructure.Common.Utilities
{
    /// <summary>
    /// Collects files and writes them into a zip file.
    /// </summary>
    public class ZipManager
    {
        /// <summary>
        /// Key is the entry name inside the zip and Value is the full path of the source file, kept
        /// in the order they were added.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> m_Entries = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Adds every file under the directory, named in the zip by its path relative to the directory.
        /// </summary>
        public void AddDirectory(string directory)
        {
            if (!Directory.Exists(directory))
            {
                throw new DirectoryNotFoundException("Directory not found: " + directory);
            }

            // The root is made absolute and given exactly one trailing separator, so
            // Substring(root.Length) removes the prefix exactly. For example, root C:\data\ and
            // file C:\data\sub\a.txt give the entry sub\a.txt before the replace below.
            var root = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            foreach (var file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                // Zip entry names use forward slashes, so sub\a.txt becomes sub/a.txt.
                var entryName = file.Substring(root.Length).Replace(Path.DirectorySeparatorChar, '/');
                m_Entries.Add(new KeyValuePair<string, string>(entryName, file));
            }
        }

        /// <summary>
        /// Writes the collected files to the zip file, replacing it when it exists.
        /// </summary>
        public void SaveZipFile(string zipFilePath)
        {
            var directory = Path.GetDirectoryName(Path.GetFullPath(zipFilePath));
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            if (File.Exists(zipFilePath))
            {
                // Clearing the attributes first lets a read-only existing zip be deleted, which
                // File.Delete would otherwise refuse.
                File.SetAttributes(zipFilePath, FileAttributes.Normal);
                File.Delete(zipFilePath);
            }

            // CreateNew throws if the file exists, which the delete above has ruled out.
            using (var stream = new FileStream(zipFilePath, FileMode.CreateNew))
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                // Names are compared ignoring case. When two adds give the same name (a.txt and
                // A.TXT, or one directory added twice), only the first is written and the later
                // ones are skipped silently.
                var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (var entry in m_Entries)
                {
                    if (!names.Add(entry.Key))
                    {
                        continue;
                    }

                    var zipEntry = archive.CreateEntry(entry.Key, CompressionLevel.Optimal);
                    // The entry keeps the source file's local last-write time.
                    zipEntry.LastWriteTime = File.GetLastWriteTime(entry.Value);
                    using (var target = zipEntry.Open())
                    using (var source = File.OpenRead(entry.Value))
                    {
                        source.CopyTo(target);
                    }
                }
            }
        }
    }
}
