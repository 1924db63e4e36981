using ValraLor.Infrastructure.Common.ConfigWizard;

namespace ValraLor.Infrastructure.Common.ProductInformation
{
    /// <summary>
    /// A product as it is built for one brand.
    /// </summary>
    public interface IBrandedProduct
    {
        ProductId ProductId { get; }

        BrandName BrandName { get; }

        /// <summary>True for products shipped the same for every brand (no brand folder in their paths).</summary>
        bool IsBrandless { get; }

        /// <summary>The product's folder name (drop folder, MSI folder).</summary>
        string Name { get; }

        string DisplayName { get; }

        /// <summary>The file name of the product's MSI, without extension.</summary>
        string MsiName { get; }

        /// <summary>Where the product's setup goes under the Data folder of an output disk.</summary>
        string RelativeOutputDiskPath { get; }

        /// <summary>The exe to start, relative to the drop folder; null for products that are not started directly.</summary>
        string ApplicationExeName { get; }

        bool IsWebProduct { get; }

        /// <summary>
        /// The product's folder under a drop root: dropRoot\&lt;brand&gt;\&lt;Name&gt;, or dropRoot\&lt;Name&gt; for brandless products
        /// (and for BrandName.None).
        /// </summary>
        string GetDropFolder(string dropRoot);
    }
}
