using System.IO;

namespace ValraLor.Infrastructure.Common.FileSystem
{
    /// <summary>
    /// The file operations the build jobs use, behind an interface so blocks can be tested.
    /// </summary>
    public interface IFileSystem
    {
        string Combine(params string[] paths);

        /// <summary>True when both files exist and are equal in the given mode.</summary>
        bool CompareFiles(string firstPath, string secondPath, FileSystemCompareMode compareMode);

        /// <summary>
        /// Copies the files of <paramref name="sourcePath"/> into <paramref name="targetPath"/> (created when missing).
        /// overrideDirectoryIfExists: existing target files are overwritten (read-only ones too); when false they are kept.
        /// recursiveCopy: sub-directories are copied as well.
        /// </summary>
        void CopyDirectory(string sourcePath, string targetPath, bool overrideDirectoryIfExists, bool recursiveCopy);

        /// <summary>Copies a file, overwriting the target; the target's directory is created when missing.</summary>
        void CopyFile(string sourcePath, string targetPath);

        void CreateDirectory(string path);

        /// <summary>
        /// Deletes the directory with everything under it; nothing happens when it does not exist.
        /// deleteContentOnly: the directory itself is kept, emptied. removeReadOnlyAttributes: read-only files are deleted too
        /// (otherwise a read-only file makes the delete fail).
        /// </summary>
        void DeleteDirectory(string path, bool deleteContentOnly, bool removeReadOnlyAttributes);

        /// <summary>Deletes the file when it exists; removeReadOnlyAttribute clears a read-only flag first.</summary>
        void DeleteFile(string path, bool removeReadOnlyAttribute);

        bool DirectoryExists(string path);

        bool FileExists(string path);

        /// <summary>The sub-directories matching the pattern; with recursive, at any depth.</summary>
        string[] GetDirectories(string path, string searchPattern, bool recursive);

        DirectoryInfo GetDirectoryInfo(string path);

        string GetDirectoryName(string path);

        FileAttributes GetFileAttributes(string path);

        long GetFileLength(string path);

        /// <summary>All files under the directory, at any depth.</summary>
        string[] GetFiles(string path);

        /// <summary>The files directly in the directory that match the pattern.</summary>
        string[] GetFiles(string path, string searchPattern);

        string[] GetFiles(string path, string searchPattern, SearchOption searchOption);

        Stream Open(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options);

        string ReadAllText(string path);

        void RemoveFileAttribute(string path, FileAttributes attribute);

        /// <summary>
        /// Writes (or with append, appends) the text; autoCreateDirectory creates the file's directory when missing.
        /// </summary>
        void WriteAllText(string path, string contents, bool autoCreateDirectory = true, bool append = false);
    }
}
