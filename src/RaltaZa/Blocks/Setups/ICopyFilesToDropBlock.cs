/*
 * Copies one SetupProductInfo, or many through CopyProductsInParallel; both calls are marked for
 * LoggingInterceptor interception.
 */
using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Setups
{
    [Intercept("LoggingInterceptor")]
    public interface ICopyFilesToDropBlock
    {
        void CopyProduct(SetupProductInfo setupProductInfo);
        void CopyProductsInParallel(IEnumerable<SetupProductInfo> setupProductInfos);
    }
}
