/*
 * Extracts every file entry of a zip archive into a folder through the injected file system and
 * returns the paths written. Directory entries are skipped, and parent folders are created on
 * demand. Existing read-only files are made writable and overwritten. Any entry whose path
 * resolves outside the target folder aborts the extraction with InvalidDataException. Once the
 * ZipFile has been created, it and its stream are closed on every exit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace RaltaZa.Runners.PermissionTestParser
{
    public class ZipExtractor:IZipExtractor
    {

        private readonly IFileSystem m_FileSystem;

        public ZipExtractor(IFileSystem fileSystem)
        {
            m_FileSystem = fileSystem;
        }

        /// <summary>
        /// Extracts the zip file.
        /// </summary>
        /// <param name="archiveFilenameIn">The archive filename in.</param>
        /// <param name="outFolder">The out folder.</param>
        /// <param name="password">The password.</param>
        public IList<string> ExtractZipFile(string archiveFilenameIn, string outFolder, string password = null)
        {
            // Declared outside try so the finally block can close whatever was opened.
            ZipFile zf = null;
            try
            {
                Stream fs = m_FileSystem.File.OpenRead(archiveFilenameIn);
                zf = new ZipFile(fs);
                if (!string.IsNullOrEmpty(password))
                {
                    zf.Password = password;     // AES encrypted entries are handled automatically
                }
                var extractedFiles = new List<string>();
                foreach (ZipEntry zipEntry in zf)
                {
                    if (!zipEntry.IsFile)
                    {
                        continue;           // Ignore directories
                    }
                    else
                    {
                        String entryFileName = zipEntry.Name;

                        String fullZipToPath = Path.Combine(outFolder, entryFileName);
                        // Entry names may contain .. segments. With outFolder C:\tmp\x, an entry
                        // ..\evil.txt resolves to C:\tmp\evil.txt, fails the check and throws;
                        // files written before that stay on disk.
                        if (!IsInsideFolder(fullZipToPath, outFolder))
                            throw new InvalidDataException(string.Format("Entry {0} lies outside the target folder.", entryFileName));

                        // Unzip the file in buffered chunks
                        var buffer = new byte[4096];
                        Stream zipStream = zf.GetInputStream(zipEntry);

                        extractedFiles.Add(fullZipToPath);
                        string directoryName = Path.GetDirectoryName(fullZipToPath);
                        if (directoryName.Length > 0)
                            m_FileSystem.Directory.CreateDirectory(directoryName);
                        // File.Create fails on a read-only file, so that attribute is cleared
                        // first.
                        if (m_FileSystem.File.Exists(fullZipToPath))
                            RemoveReadOnly(fullZipToPath);
                        using (Stream streamWriter = m_FileSystem.File.Create(fullZipToPath))
                        {
                            StreamUtils.Copy(zipStream, streamWriter, buffer);
                        }

                    }
                }
                return extractedFiles;
            }
            finally
            {
                if (zf != null)
                {
                    zf.IsStreamOwner = true; // Makes close also close the underlying stream
                    zf.Close();
                }
            }
        }//ExtractZipFile

        /// <summary>
        /// Resolves both paths to absolute form and compares them as prefixes, ignoring case. The
        /// appended separator stops a sibling such as C:\tmp\xy from passing as inside C:\tmp\x. An
        /// empty folder means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string fullPath, string folder)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFull += Path.DirectorySeparatorChar;
            return Path.GetFullPath(fullPath).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        private void RemoveReadOnly(string filePath)
        {
            FileAttributes attributes = m_FileSystem.File.GetAttributes(filePath);
            // XOR removes the flag here because it is known to be set; all other attributes are
            // kept.
            if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                m_FileSystem.File.SetAttributes(filePath, attributes ^ FileAttributes.ReadOnly);
        }
    }
}
