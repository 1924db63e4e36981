/*
 * Implements IFileSystem by forwarding to System.IO's File, Directory, Path and FileStream, with a
 * few steps added on top. The parent directories of targets are created before copies and writes.
 * Read-only flags are cleared before an overwrite or a delete where asked. Missing paths turn
 * deletes into no-ops and comparisons into false. Instances hold no state beyond a constant, so
 * the methods can be called in any order.
 */
using System;
using System.IO;

namespace ValraLor.Infrastructure.Common.FileSystem
{
    /// <summary>
    /// <see cref="IFileSystem"/> over System.IO.
    /// </summary>
    public class FileSystem : IFileSystem
    {
        /// <summary>
        /// Block size for CompareFiles, which allocates two buffers of this size (64 KiB each) on
        /// every call.
        /// </summary>
        private const int CompareBufferSize = 64 * 1024;

        public string Combine(params string[] paths)
        {
            return Path.Combine(paths);
        }

        public bool CompareFiles(string firstPath, string secondPath, FileSystemCompareMode compareMode)
        {
            // A missing file on either side gives false instead of an exception, so two missing
            // paths do not count as equal.
            if (!File.Exists(firstPath) || !File.Exists(secondPath))
            {
                return false;
            }

            // Comparing lengths first lets files of different sizes fail without reading any
            // content.
            if (new FileInfo(firstPath).Length != new FileInfo(secondPath).Length)
            {
                return false;
            }

            // FileShare.ReadWrite lets the comparison open files that other handles still have
            // open for writing.
            using (var first = new FileStream(firstPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var second = new FileStream(secondPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var firstBuffer = new byte[CompareBufferSize];
                var secondBuffer = new byte[CompareBufferSize];
                while (true)
                {
                    // ReadBlock fills the whole buffer unless the end of the file comes first, so
                    // both streams advance in equal steps and a short Read on one side cannot look
                    // like a mismatch; two 100000-byte files are read as 65536, then 34464, then 0
                    // bytes.
                    var firstRead = ReadBlock(first, firstBuffer);
                    var secondRead = ReadBlock(second, secondBuffer);
                    // The lengths already matched, so differing counts can only come from a file
                    // that changed during the read.
                    if (firstRead != secondRead)
                    {
                        return false;
                    }

                    // Both files ended together and every earlier byte was equal.
                    if (firstRead == 0)
                    {
                        return true;
                    }

                    for (var i = 0; i < firstRead; i++)
                    {
                        if (firstBuffer[i] != secondBuffer[i])
                        {
                            return false;
                        }
                    }
                }
            }
        }

        public void CopyDirectory(string sourcePath, string targetPath, bool overrideDirectoryIfExists, bool recursiveCopy)
        {
            if (!Directory.Exists(sourcePath))
            {
                throw new DirectoryNotFoundException("Source directory not found: " + sourcePath);
            }

            // CreateDirectory does nothing when the target exists, so the source is merged into an
            // existing target.
            Directory.CreateDirectory(targetPath);

            foreach (var sourceFile in Directory.GetFiles(sourcePath))
            {
                var targetFile = Path.Combine(targetPath, Path.GetFileName(sourceFile));
                // An existing target file is skipped when overrideDirectoryIfExists is false;
                // otherwise its read-only flag is cleared so that the overwriting copy does not
                // fail on it.
                if (File.Exists(targetFile))
                {
                    if (!overrideDirectoryIfExists)
                    {
                        continue;
                    }

                    ClearReadOnly(targetFile);
                }

                File.Copy(sourceFile, targetFile, true);
            }

            if (!recursiveCopy)
            {
                return;
            }

            foreach (var sourceDirectory in Directory.GetDirectories(sourcePath))
            {
                // Passing true again copies every depth, and each sub-directory keeps its name
                // under the target.
                CopyDirectory(sourceDirectory, Path.Combine(targetPath, Path.GetFileName(sourceDirectory)), overrideDirectoryIfExists, true);
            }
        }

        public void CopyFile(string sourcePath, string targetPath)
        {
            // The full path gives even a bare file name a parent directory to create, and the
            // IsNullOrEmpty check covers a root path, which has none.
            var directory = Path.GetDirectoryName(Path.GetFullPath(targetPath));
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            if (File.Exists(targetPath))
            {
                ClearReadOnly(targetPath);
            }

            File.Copy(sourcePath, targetPath, true);
        }

        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        public void DeleteDirectory(string path, bool deleteContentOnly, bool removeReadOnlyAttributes)
        {
            if (!Directory.Exists(path))
            {
                return;
            }

            if (removeReadOnlyAttributes)
            {
                // Read-only is cleared on files at every depth because the deletes below fail on
                // read-only files; the attributes of the directories themselves are not touched.
                foreach (var file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                {
                    ClearReadOnly(file);
                }
            }

            if (!deleteContentOnly)
            {
                Directory.Delete(path, true);
                return;
            }

            // In content-only mode the top-level files are deleted one by one and then each
            // sub-directory with everything under it, which leaves path itself in place and empty.
            foreach (var file in Directory.GetFiles(path))
            {
                File.Delete(file);
            }

            foreach (var directory in Directory.GetDirectories(path))
            {
                Directory.Delete(directory, true);
            }
        }

        public void DeleteFile(string path, bool removeReadOnlyAttribute)
        {
            if (!File.Exists(path))
            {
                return;
            }

            if (removeReadOnlyAttribute)
            {
                ClearReadOnly(path);
            }

            File.Delete(path);
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public string[] GetDirectories(string path, string searchPattern, bool recursive)
        {
            return Directory.GetDirectories(path, searchPattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }

        public DirectoryInfo GetDirectoryInfo(string path)
        {
            return new DirectoryInfo(path);
        }

        public string GetDirectoryName(string path)
        {
            return Path.GetDirectoryName(path);
        }

        public FileAttributes GetFileAttributes(string path)
        {
            return File.GetAttributes(path);
        }

        public long GetFileLength(string path)
        {
            return new FileInfo(path).Length;
        }

        public string[] GetFiles(string path)
        {
            // Unlike the two overloads below, this one searches all sub-directories.
            return Directory.GetFiles(path, "*", SearchOption.AllDirectories);
        }

        public string[] GetFiles(string path, string searchPattern)
        {
            return Directory.GetFiles(path, searchPattern);
        }

        public string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
        {
            return Directory.GetFiles(path, searchPattern, searchOption);
        }

        public Stream Open(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options)
        {
            return new FileStream(path, mode, access, share, bufferSize, options);
        }

        public string ReadAllText(string path)
        {
            return File.ReadAllText(path);
        }

        public void RemoveFileAttribute(string path, FileAttributes attribute)
        {
            var attributes = File.GetAttributes(path);
            // The attributes are written back only when the flag is actually set.
            if ((attributes & attribute) != 0)
            {
                File.SetAttributes(path, attributes & ~attribute);
            }
        }

        public void WriteAllText(string path, string contents, bool autoCreateDirectory = true, bool append = false)
        {
            if (autoCreateDirectory)
            {
                // The parent directory is handled the same way as in CopyFile.
                var directory = Path.GetDirectoryName(Path.GetFullPath(path));
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }
            }

            if (append)
            {
                File.AppendAllText(path, contents);
            }
            else
            {
                File.WriteAllText(path, contents);
            }
        }

        private static void ClearReadOnly(string path)
        {
            var attributes = File.GetAttributes(path);
            if ((attributes & FileAttributes.ReadOnly) != 0)
            {
                File.SetAttributes(path, attributes & ~FileAttributes.ReadOnly);
            }
        }

        /// <summary>
        /// Loops because Stream.Read may return fewer bytes than asked before the end of the
        /// stream. The result is below buffer.Length only at the end of the stream, and 0 once the
        /// stream is exhausted.
        /// </summary>
        private static int ReadBlock(Stream stream, byte[] buffer)
        {
            var total = 0;
            while (total < buffer.Length)
            {
                var read = stream.Read(buffer, total, buffer.Length - total);
                if (read == 0)
                {
                    break;
                }

                total += read;
            }

            return total;
        }
    }
}
