/*
 * Holds the fixed table of every product's brand-independent facts, built once in a static
 * dictionary keyed by product id. The constructor is private, so Get is the only way to reach a
 * definition, and BrandedProductRepository wraps each one it returns in a BrandedProduct bound to
 * a brand. Definitions cannot change after construction, so one instance per product is shared by
 * all brands and callers.
 */
using System.Collections.Generic;
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace ValraLor.Infrastructure.Common.ProductInformation
{
    /// <summary>
    /// The brand-independent facts of a product, and the table of all products.
    /// </summary>
    internal sealed class ProductDefinition
    {
        /// <summary>
        /// Each key is kept equal to its entry's first argument, since Get looks up by key while
        /// callers read ProductId from the value. A null exe name marks products not started
        /// directly: the three web products and Qsmq. The two trailing flags are web and brandless;
        /// web is true only for Portal, KnowledgeWeb and Studio, and brandless only for QsConfig
        /// and Qsmq. Names need not match the id, as IStream's are Ikota and StudioWeb's Studio.
        /// </summary>
        private static readonly Dictionary<ProductId, ProductDefinition> m_All = new Dictionary<ProductId, ProductDefinition>
        {
            { ProductId.TorlatoServer, new ProductDefinition(ProductId.TorlatoServer, "Server", "Torlato Server", "TorlatoServer", "Server", "QsServer.exe", false, false) },
            { ProductId.Runtime, new ProductDefinition(ProductId.Runtime, "Runtime", "Runtime", "Runtime", "Runtime", "QsRuntime.exe", false, false) },
            { ProductId.Znavot, new ProductDefinition(ProductId.Znavot, "Znavot", "Znavot", "Znavot", "Znavot", "QsZnavot.exe", false, false) },
            { ProductId.Portal, new ProductDefinition(ProductId.Portal, "Portal", "Portal", "Portal", "Portal", null, true, false) },
            { ProductId.Runner, new ProductDefinition(ProductId.Runner, "Runner", "Test Shell Runner", "Runner", "Runner", "QsTestShellRunner.exe", false, false) },
            { ProductId.Monitor, new ProductDefinition(ProductId.Monitor, "Monitor", "Monitor", "Monitor", "Monitor", "QsMonitor.exe", false, false) },
            { ProductId.DriverBuilder, new ProductDefinition(ProductId.DriverBuilder, "DriverBuilder", "Driver Builder", "DriverBuilder", "DriverBuilder", "QsDriverBuilder.exe", false, false) },
            { ProductId.ExecutionServer, new ProductDefinition(ProductId.ExecutionServer, "ExecutionServer", "Execution Server", "ExecutionServer", "ExecutionServer", "QsExecutionServer.exe", false, false) },
            { ProductId.Frost, new ProductDefinition(ProductId.Frost, "Frost", "Frost", "Frost", "Frost", "QsFrost.exe", false, false) },
            { ProductId.IStream, new ProductDefinition(ProductId.IStream, "Ikota", "Ikota", "Ikota", "Ikota", "QsIkota.exe", false, false) },
            { ProductId.KnowledgeBase, new ProductDefinition(ProductId.KnowledgeBase, "KnowledgeBase", "Knowledge Base", "KnowledgeBase", "KnowledgeBase", "QsKnowledgeBase.exe", false, false) },
            { ProductId.KnowledgeWeb, new ProductDefinition(ProductId.KnowledgeWeb, "KnowledgeWeb", "Knowledge Web", "KnowledgeWeb", "KnowledgeWeb", null, true, false) },
            { ProductId.QsConfig, new ProductDefinition(ProductId.QsConfig, "QsConfig", "Configuration Service", "QsConfig", "QsConfig", "QsConfigService.exe", false, true) },
            { ProductId.ResourceManager, new ProductDefinition(ProductId.ResourceManager, "ResourceManager", "Resource Manager", "ResourceManager", "ResourceManager", "QsResourceManager.exe", false, false) },
            { ProductId.StudioWeb, new ProductDefinition(ProductId.StudioWeb, "Studio", "Studio", "Studio", "Studio", null, true, false) },
            { ProductId.WcfInstallerMq, new ProductDefinition(ProductId.WcfInstallerMq, "Qsmq", "Message Queue", "Qsmq", "Qsmq", null, false, true) }
        };

        /// <summary>
        /// Arguments follow the order of the properties below. For Runner they are name "Runner",
        /// display "Test Shell Runner", MSI "Runner", output path "Runner", exe
        /// "QsTestShellRunner.exe", not web and not brandless.
        /// </summary>
        private ProductDefinition(ProductId productId, string name, string displayName, string msiName, string relativeOutputDiskPath,
                                  string applicationExeName, bool isWebProduct, bool isBrandless)
        {
            ProductId = productId;
            Name = name;
            DisplayName = displayName;
            MsiName = msiName;
            RelativeOutputDiskPath = relativeOutputDiskPath;
            ApplicationExeName = applicationExeName;
            IsWebProduct = isWebProduct;
            IsBrandless = isBrandless;
        }

        public ProductId ProductId { get; private set; }

        public string Name { get; private set; }

        public string DisplayName { get; private set; }

        public string MsiName { get; private set; }

        public string RelativeOutputDiskPath { get; private set; }

        public string ApplicationExeName { get; private set; }

        public bool IsWebProduct { get; private set; }

        public bool IsBrandless { get; private set; }

        public static ProductDefinition Get(ProductId productId)
        {
            ProductDefinition definition;
            // Any id that has no row in the table ends in a KeyNotFoundException with the id in
            // its message, instead of a null definition.
            if (!m_All.TryGetValue(productId, out definition))
            {
                throw new KeyNotFoundException("No product definition for " + productId);
            }

            return definition;
        }
    }
}
