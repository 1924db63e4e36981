/*
 * Computes the per-product paths a setup build uses from the product and the build info roots,
 * fixing all values in the constructor. Brandless products drop the brand segment from the msi and
 * msp paths and use the product id as the name of the copy-files XML. E.g. product id P, name N
 * and brand B give Setup\Input\P\B.xml and <MsiRoot>\B\N. A brandless product gives
 * Setup\Input\P\P.xml and <MsiRoot>\N, since Path.Combine skips the empty segment.
 */
using System.IO;
using ValraLor.Infrastructure.Common;
using ValraLor.Infrastructure.Common.ProductInformation;
using RaltaZa.Helpers;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Setups
{
    public class SetupProductInfo : IHaveBuildProperties
    {
        #region Properties

        public string CopyFilesXmlPath { get; private set; }

        public string DropFolder { get; private set; }

        public string MsiFolder { get; private set; }

        public string MspFolder { get; private set; }

        public IBrandedProduct BrandedProduct { get; private set; }

        #endregion

        public SetupProductInfo(IBrandedProduct brandedProduct, IBuildInfo buildInfo)
        {
            BrandedProduct = brandedProduct;
            var setupFolder = Path.Combine(buildInfo.SolutionRoot, "Setup");
            var outputInfoFolder = Path.Combine(setupFolder, @"Input");
            var brandname = brandedProduct.IsBrandless ? string.Empty : brandedProduct.BrandName.ToString();
            var brandNameAsString = brandedProduct.IsBrandless ? brandedProduct.ProductId.ToString() : brandname;
            var productOutputInfoFile = Path.Combine(outputInfoFolder
                , brandedProduct.ProductId.ToString()
                , brandNameAsString + ".xml");
            var dropFolder = brandedProduct.GetDropFolder(buildInfo.DropRoot);
            var msiFolder = Path.Combine(buildInfo.MsiRoot, brandname,brandedProduct.Name);
            var mspFolder = Path.Combine(buildInfo.MspRoot, brandname, brandedProduct.Name);

            CopyFilesXmlPath = productOutputInfoFile;
            DropFolder = dropFolder;
            MsiFolder = msiFolder;
            MspFolder = mspFolder;
        }
        
        public string PrintValues()
        {
            return PrintHelper.PrintValues(this);
        }

        public string GetDescription(System.Version version)
        {
            return string.Format("{0} {1}", BrandedProduct.DisplayName, version);
        }

        public const string DataFolderName = "Data";
        /// <summary>
        /// Under any root, the output layout is &lt;root&gt;\Data\&lt;RelativeOutputDiskPath&gt;.
        /// The same method places copies on the setup disk and later finds them again when building
        /// a WixProductInfo.
        /// </summary>
        public string GetOutputDiskPath(string root)
        {
            return Path.Combine(root, DataFolderName, BrandedProduct.RelativeOutputDiskPath);
        }
    }
}
