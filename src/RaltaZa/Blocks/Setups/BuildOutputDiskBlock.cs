/*
 * Fills a setup disk folder tree in two passes. First, for each brand, the layout described by the
 * disk structure XML is copied from the build binaries root. Then each product's built msi folder
 * is copied under its brand's Data subtree. Build info supplies the binaries root, flavor and
 * platform for the first pass, and the roots that SetupProductInfo derives its paths from for the
 * second.
 */
using System.Collections.Generic;
using System.IO;
using ValraLor.Infrastructure.Common.ConfigWizard;
using ValraLor.Infrastructure.Common.FileSystem;
using ValraLor.Infrastructure.Common.ProductInformation;
using RaltaZa.Blocks.Remote;
using RaltaZa.Logging;
using RaltaZa.Runners;


namespace RaltaZa.Blocks.Setups
{
    public class BuildOutputDiskBlock : IBuildOutputDiskBlock
    {
        private readonly IBuildInfo m_BuildInfo;
        private readonly IRaltaZaLogger m_Logger;
        private readonly ICopyFiles2Wrapper m_CopyFiles2Wrapper;
        private readonly IFileSystem m_FileSystem;

        public BuildOutputDiskBlock(IBuildInfo buildInfo, IRaltaZaLogger logger, ICopyFiles2Wrapper copyFiles2Wrapper,
                                    IFileSystem fileSystem)
        {
            m_BuildInfo = buildInfo;
            m_Logger = logger;
            m_CopyFiles2Wrapper = copyFiles2Wrapper;
            m_FileSystem = fileSystem;
        }

        public void Build(BrandName[] brands, string setupDiskRoot, string outputDiskStructureXml,
                          IEnumerable<IBrandedProduct> products)
        {
            foreach (BrandName brand in brands)
            {
                BrandName brandName = brand;
                m_CopyFiles2Wrapper.CopyFiles(outputDiskStructureXml, m_BuildInfo.BinariesRoot, setupDiskRoot,
                                              m_BuildInfo.BuildFlavor, m_BuildInfo.Platform, brandName);
            }
            foreach (IBrandedProduct product in products)
            {
                var setupProductInfo = new SetupProductInfo(product, m_BuildInfo);
                // A product with the default brand value is placed under the fixed fallback
                // brand's folder.
                BrandName brandName = (product.BrandName == default(BrandName))
                                          ? BrandName.Valralor
                                          : product.BrandName;
                // E.g. setup disk root D:\Disk and brand B give
                // D:\Disk\B\Data\<RelativeOutputDiskPath>, which is then passed through
                // NetUseBlock.ToLocalPath.
                string outputDiskPath = NetUseBlock.ToLocalPath(setupProductInfo.GetOutputDiskPath(Path.Combine(setupDiskRoot, brandName.ToString())));
                CopyProduct(setupProductInfo, outputDiskPath);
            }
        }
        /// <summary>
        /// A missing output folder is simply created. A missing msi folder is fatal: it is logged
        /// and raised as RaltaZaFailedException before anything is copied.
        /// </summary>
        private void CopyProduct(SetupProductInfo setupProductInfo, string outputDiskPath)
        {
            if (!m_FileSystem.DirectoryExists(outputDiskPath))
                m_FileSystem.CreateDirectory(outputDiskPath);
            m_Logger.Debug(setupProductInfo.PrintValues());
            if (!m_FileSystem.DirectoryExists(setupProductInfo.MsiFolder))
            {
                m_Logger.ErrorFormat("Missing directory: {0}", setupProductInfo.MsiFolder);
                throw new RaltaZaFailedException("Missing MSI");
            }
            m_FileSystem.CopyDirectory(setupProductInfo.MsiFolder, outputDiskPath, true, true);
        }
    }
}
