/*
 * Scans a set of file paths to total their sizes and find the longest file path and longest
 * directory path. Those lengths are used to check whether the files would still fit Windows path
 * limits once placed under another root. FolderInfo is the immutable result holding the three
 * values. VerifyPathLength logs and throws when a projected length reaches 260 for a file or 248
 * for a directory.
 */
using RaltaZa.Logging;
using RaltaZa.Runners;
using ValraLor.Infrastructure.Common.FileSystem;
using System.Collections.Generic;
using System.IO;

namespace RaltaZa.Blocks.Setups
{
    public class FolderInfo
    {
        public long Size
        {
            get;
            private set;
        }

        public string MaxFilename
        {
            get;
            private set;
        }

        public string MaxDirectory
        {
            get;
            private set;
        }

        public FolderInfo(long size, string maxFilename, string maxDirectory)
        {
            Size = size;
            MaxFilename = maxFilename;
            MaxDirectory = maxDirectory;
        }
    }

    public class FolderInfoHelper : IFolderInfoHelper
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IFileSystem m_FileSystem;

        public FolderInfoHelper(IRaltaZaLogger logger, IFileSystem fileSystem)
        {
            m_Logger = logger;
            m_FileSystem = fileSystem;
        }

        public FolderInfo GetFolderInfo(string folderPath, bool calcSize = true)
        {
            // The pattern and search option collect files from every subfolder, not just the top
            // level.
            var files = m_FileSystem.GetFiles(folderPath, "*.*", SearchOption.AllDirectories);
            return GetFolderInfo(files, calcSize);
        }

        public FolderInfo GetFolderInfo(IEnumerable<string> files, bool calcSize = true)
        {
            // Size stays 0 when calcSize is false. With no files, all three results are 0 or
            // empty.
            long folderSize = 0;
            var maxFilename = string.Empty;
            var maxDirectory = string.Empty;

            foreach (var file in files)
            {
                if (calcSize)
                {
                    folderSize += m_FileSystem.GetFileLength(file);
                }

                // The strict comparison keeps the first of several equally long paths.
                if (file.Length > maxFilename.Length)
                    maxFilename = file;

                var directoryName = m_FileSystem.GetDirectoryName(file);
                if (directoryName.Length > maxDirectory.Length)
                    maxDirectory = directoryName;
            }
            return new FolderInfo(folderSize, maxFilename, maxDirectory);
        }

        public void VerifyPathLength(string rootPath, int maxRootLength)
        {
            // Unlike the folder overload above, this call passes no pattern or search option.
            var files = m_FileSystem.GetFiles(rootPath);
            VerifyPathLength(files, rootPath, maxRootLength);
        }

        public void VerifyPathLength(IEnumerable<string> files, string rootPath, int maxRootLength)
        {
            // Sizes are skipped because only the two path lengths are needed.
            var folderInfo = GetFolderInfo(files, false);

            // Each path's root is swapped for one of maxRootLength characters. Example: root
            // C:\src (6 chars), longest file C:\src\a\b.txt (14 chars) and maxRootLength 100 give
            // 100 + 14 - 6 = 108.
            var filenameLength = maxRootLength + folderInfo.MaxFilename.Length - rootPath.Length;
            var directoryNameLength = maxRootLength + folderInfo.MaxDirectory.Length - rootPath.Length;
            // The file limit is 259 characters, so a projected length of 262 is reported as too
            // long by 3.
            if (filenameLength >= 260)
            {
                m_Logger.ErrorFormat("File name must be less than 260 characters (it is too long by {0} characters): {1}", filenameLength - 259, folderInfo.MaxFilename);
                throw new RaltaZaFailedException("Path too long");
            }

            // The directory check runs only if the file check passed; its limit is 247 characters.
            if (directoryNameLength >= 248)
            {
                m_Logger.ErrorFormat("Directory name must be less than 248 characters (it is too long by {0} characters): {1}", directoryNameLength - 247, folderInfo.MaxDirectory);
                throw new RaltaZaFailedException("Path too long");
            }
        }
    }
}
