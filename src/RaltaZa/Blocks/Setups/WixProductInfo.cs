/*
 * Records where a built product's WiX outputs live: the folder, the product code and the file
 * holding it. The .wixpdb and files.wxs paths are derived from the folder on each read rather than
 * stored.
 */
using System.IO;
using RaltaZa.Helpers;

namespace RaltaZa.Blocks.Setups
{
    public class WixProductInfo : IHaveBuildProperties
    {
        /// <summary>
        /// Shared file name that CreateWixProductInfo looks for and reads the product code from.
        /// </summary>
        internal const string ProductCodeFilename = "ProductCode.txt";
        private readonly string m_MsiName;

        public WixProductInfo(string msiName, string msiFolder, string productCodePath, string productCode)
        {
            m_MsiName = msiName;
            MsiFolder = msiFolder;
            ProductCodePath = productCodePath;
            ProductCode = productCode;
        }

        public string MsiFolder { get; private set; }
        public string ProductCodePath { get; private set; }
        public string ProductCode { get; private set; }
        public string WixPdbPath { get { return Path.Combine(MsiFolder, m_MsiName + ".wixpdb"); } }
        public string FilesWxsPath { get { return Path.Combine(MsiFolder, "files.wxs"); } }

        public string PrintValues()
        {
            return PrintHelper.PrintValues(this);
        }
    }
}
