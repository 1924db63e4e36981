/*
 * Collects the MSBuild property values a product's setup is built with. Configuration and platform
 * come from the build info; names, folders and codes come from the product and the caller.
 */
using System.Collections.Generic;
using System.IO;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Setups
{
    /// <summary>
    /// The MSBuild properties a product's setup is built with from BaseSetup.wixproj: the MSI goes to the product's MsiFolder.
    /// </summary>
    public class WixBuildArgumentGenerator : IWixBuildArgumentGenerator
    {
        private readonly IBuildInfo m_BuildInfo;

        public WixBuildArgumentGenerator(IBuildInfo buildInfo)
        {
            m_BuildInfo = buildInfo;
        }

        public IDictionary<string, string> CreateArgumentsForBuildingWixProject(SetupProductInfo setupProductInfo, System.Version version, string productCode,
                                                                               bool buildPatch, string pathToFilesWxs, string addRemoveIconPath)
        {
            // OutputPath always ends in a directory separator. OutputName drops the extension of
            // the MSI name, so Product.msi gives Product. BuildPatch is written as bool.ToString
            // gives it, "True" or "False". ProductVersion contains only the parts the Version has,
            // so 1.2.3 stays 1.2.3.
            return new Dictionary<string, string>
            {
                { "Configuration", m_BuildInfo.BuildFlavor.ToString() },
                { "Platform", m_BuildInfo.Platform },
                { "OutputPath", setupProductInfo.MsiFolder + Path.DirectorySeparatorChar },
                { "OutputName", Path.GetFileNameWithoutExtension(setupProductInfo.BrandedProduct.MsiName) },
                { "ProductName", setupProductInfo.BrandedProduct.DisplayName },
                { "ProductVersion", version.ToString() },
                { "ProductCode", productCode },
                { "DropFolder", setupProductInfo.DropFolder },
                { "FilesWxsPath", pathToFilesWxs },
                { "AddRemoveIconPath", addRemoveIconPath },
                { "BuildPatch", buildPatch.ToString() }
            };
        }
    }
}
