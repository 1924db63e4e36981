/*
 * Unpacks an archive into a fresh, randomly named folder under the system temp directory and
 * returns the full path of every file found there, searching all subfolders.
 */
using System.Collections.Generic;
using System.IO;
using SystemInterface.IO;

namespace RaltaZa.Runners.PermissionTestParser
{
    public class ZipFileExtractor:IZipFileExtractor
    {
        private readonly IZipExtractor m_ZipExtractor;
        private readonly IPath m_Path;
        private readonly IDirectoryInfoFactory m_DirectoryInfoFactory;
        
        public ZipFileExtractor(IZipExtractor zipExtractor, IPath path, IDirectoryInfoFactory directoryInfoFactory, IDirectory directory)
        {
            m_ZipExtractor = zipExtractor;
            m_Path = path;
            m_DirectoryInfoFactory = directoryInfoFactory;
        }

        public IList<string> GetExtractedFiles(string artifactPermissionPath)
        {
            string tempPath = Path.Combine(m_Path.GetTempPath(), m_Path.GetRandomFileName());
            var directoryInfo = m_DirectoryInfoFactory.CreateDirectoryInfo(tempPath);
            directoryInfo.Create();
            m_ZipExtractor.ExtractZipFile(artifactPermissionPath, tempPath, null);
            // The result comes from listing the folder after extraction, not from the return value
            // of ExtractZipFile, and this method does not remove the folder.
            return Directory.GetFiles(tempPath, "*.*", SearchOption.AllDirectories);
        }
    }
}
