/*
 * Hands a copy job to a new CopyFilesEngine after passing both source and target through
 * NetUseBlock.ToLocalPath, which off Windows maps \\host\share paths to local folders.
 */
using RaltaZa.Blocks.Remote;
using ValraLor.Infrastructure.Common.ConfigWizard;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Blocks.Setups
{
    public class CopyFiles2Wrapper : ICopyFiles2Wrapper
    {
        public string[] CopyFiles(string copyFilesXmlPath, string sourcePath, string targetPath, BuildFlavor? buildFlavor = null, string platform = null, BrandName brandName = BrandName.None)
        {
            return new CopyFilesEngine().CopyFiles(copyFilesXmlPath, NetUseBlock.ToLocalPath(sourcePath), NetUseBlock.ToLocalPath(targetPath), buildFlavor, platform, brandName);
        }
    }
}
