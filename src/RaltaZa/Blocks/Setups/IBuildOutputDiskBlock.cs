using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;
using QualiSystems.Infrastructure.Common.CopyFiles;
using QualiSystems.Infrastructure.Common.ProductInformation;

namespace RaltaZa.Blocks.Setups
{
    [Intercept("LoggingInterceptor")]
    public interface IBuildOutputDiskBlock
    {
        void Build(QualiSystems.Infrastructure.Common.ConfigWizard.BrandName[] brands, string setupDiskRoot, string outputDiskStructureXml, IEnumerable<IBrandedProduct> products);
    }
}
