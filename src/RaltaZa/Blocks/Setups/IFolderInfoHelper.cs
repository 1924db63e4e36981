/*
 * Two GetFolderInfo overloads take a folder or a file list, with calcSize defaulting to true; two
 * VerifyPathLength overloads mirror them and take a maximum root length.
 */
using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Setups
{
    public interface IFolderInfoHelper
    {
        FolderInfo GetFolderInfo(string folderPath, bool calcSize = true);
        FolderInfo GetFolderInfo(IEnumerable<string> files, bool calcSize = true);

        void VerifyPathLength(string rootPath, int maxRootLength);
        void VerifyPathLength(IEnumerable<string> files, string rootPath, int maxRootLength);
    }
}
