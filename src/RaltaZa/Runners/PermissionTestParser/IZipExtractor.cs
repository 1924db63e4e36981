/*
 * Extracts an archive into a folder and returns a list of names; password defaults to null.
 */
using System.Collections.Generic;

namespace RaltaZa.Runners.PermissionTestParser
{
    public interface IZipExtractor
    {
        IList<string> ExtractZipFile(string archiveFilenameIn, string outFolder, string password = null);
    }
}
