/*
 * Returns the extracted files for an artifact path as a list of strings.
 */
using System.Collections.Generic;

namespace RaltaZa.Runners.PermissionTestParser
{
    public interface IZipFileExtractor
    {
        IList<string> GetExtractedFiles(string artifactPermissionPath);
    }
}
