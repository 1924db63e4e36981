/*
 * Build takes brand names, a setup disk root, an output disk structure XML string and any
 * enumerable of branded products; calls are marked for interception.
 */
using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;
using ValraLor.Infrastructure.Common.CopyFiles;
using ValraLor.Infrastructure.Common.ProductInformation;

namespace RaltaZa.Blocks.Setups
{
    [Intercept("LoggingInterceptor")]
    public interface IBuildOutputDiskBlock
    {
        void Build(ValraLor.Infrastructure.Common.ConfigWizard.BrandName[] brands, string setupDiskRoot, string outputDiskStructureXml, IEnumerable<IBrandedProduct> products);
    }
}
