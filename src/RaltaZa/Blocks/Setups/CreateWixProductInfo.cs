/*
 * Locates a built product's WiX outputs in a suite folder and wraps them in a WixProductInfo.
 * Create checks, in order, the output disk folder, its ProductCode.txt and the files.wxs beside
 * it. It throws a plain Exception naming the first missing path, and reads the product code from
 * the text file.
 */
using System;
using ValraLor.Infrastructure.Common.FileSystem;

namespace RaltaZa.Blocks.Setups
{
    public class CreateWixProductInfo : ICreateWixProductInfo
    {
        private readonly IFileSystem m_FileSystem;

        public CreateWixProductInfo(IFileSystem fileSystem)
        {
            m_FileSystem = fileSystem;
        }

        public WixProductInfo Create(string suiteRootPath, SetupProductInfo setupProductInfo)
        {
            var outputDiskRootPath = setupProductInfo.GetOutputDiskPath(suiteRootPath);
            if (!m_FileSystem.DirectoryExists(outputDiskRootPath))
                throw new Exception(string.Format("Directory not found while trying to locate WixProductInfo: {0}", outputDiskRootPath));

            var productCodePath = m_FileSystem.Combine(outputDiskRootPath, WixProductInfo.ProductCodeFilename);
            if (!m_FileSystem.FileExists(productCodePath))
                throw new Exception(string.Format("File not found while trying to locate WixProductInfo: {0}", productCodePath));

            string productCode;
            try
            {
                // Surrounding whitespace, such as a trailing newline, is trimmed. A read failure
                // is rethrown carrying only the original message, not the original exception.
                productCode = m_FileSystem.ReadAllText(productCodePath).Trim();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error reading {0}: {1}", productCodePath, ex.Message));
            }
            
            // The output disk folder serves as the MsiFolder, so WixPdbPath and FilesWxsPath
            // resolve inside it.
            var returnValue = new WixProductInfo(setupProductInfo.BrandedProduct.MsiName, outputDiskRootPath, productCodePath, productCode);
            
            if (!m_FileSystem.FileExists(returnValue.FilesWxsPath))
                throw new Exception(string.Format("File not found while trying to locate WixProductInfo: {0}", returnValue.FilesWxsPath));

            return returnValue;
        }

    }
}
