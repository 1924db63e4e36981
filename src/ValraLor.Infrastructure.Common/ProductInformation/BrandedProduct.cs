/*
 * Pairs one product's brand-independent definition with a brand. Every product fact is read
 * through from the shared ProductDefinition, and only the brand is held here, where it picks the
 * drop folder and the display text.
 */
using System.IO;
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace ValraLor.Infrastructure.Common.ProductInformation
{
    /// <summary>
    /// A product definition bound to a brand.
    /// </summary>
    internal sealed class BrandedProduct : IBrandedProduct
    {
        private readonly ProductDefinition m_Definition;

        public BrandedProduct(ProductDefinition definition, BrandName brandName)
        {
            m_Definition = definition;
            BrandName = brandName;
        }

        public ProductId ProductId
        {
            get { return m_Definition.ProductId; }
        }

        public BrandName BrandName { get; private set; }

        public bool IsBrandless
        {
            get { return m_Definition.IsBrandless; }
        }

        public string Name
        {
            get { return m_Definition.Name; }
        }

        public string DisplayName
        {
            get { return m_Definition.DisplayName; }
        }

        public string MsiName
        {
            get { return m_Definition.MsiName; }
        }

        public string RelativeOutputDiskPath
        {
            get { return m_Definition.RelativeOutputDiskPath; }
        }

        public string ApplicationExeName
        {
            get { return m_Definition.ApplicationExeName; }
        }

        public bool IsWebProduct
        {
            get { return m_Definition.IsWebProduct; }
        }

        public string GetDropFolder(string dropRoot)
        {
            // Brandless products and BrandName.None skip the brand level. With dropRoot D, Portal
            // under a branded name goes to D\<brand>\Portal, while brandless QsConfig goes to
            // D\QsConfig under any brand, as does any product under None.
            if (IsBrandless || BrandName == BrandName.None)
            {
                return Path.Combine(dropRoot, Name);
            }

            return Path.Combine(dropRoot, BrandName.ToString(), Name);
        }

        public override string ToString()
        {
            // Brandless products show "brandless" in place of the brand, so QsConfig gives
            // "Configuration Service (brandless)" under any brand.
            return string.Format("{0} ({1})", DisplayName, IsBrandless ? "brandless" : BrandName.ToString());
        }
    }
}
