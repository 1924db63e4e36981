/*
 * Copies one product's files from BinariesRoot to its drop folder, using the build's flavor and
 * platform and the product's brand, through the copy-files wrapper. CopyProductsInParallel runs
 * that copy for many products at once.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Setups
{
    public class CopyFilesToDropBlock : ICopyFilesToDropBlock
    {
        private readonly IBuildInfo m_BuildInfo;
        private readonly ICopyFiles2Wrapper m_CopyFiles2Wrapper;

        public CopyFilesToDropBlock(IBuildInfo buildInfo, ICopyFiles2Wrapper copyFiles2Wrapper)
        {
            m_BuildInfo = buildInfo;
            m_CopyFiles2Wrapper = copyFiles2Wrapper;
        }

        public void CopyProduct(SetupProductInfo setupProductInfo)
        {
            m_CopyFiles2Wrapper.CopyFiles(setupProductInfo.CopyFilesXmlPath, m_BuildInfo.BinariesRoot, setupProductInfo.DropFolder,
                                          m_BuildInfo.BuildFlavor, m_BuildInfo.Platform, setupProductInfo.BrandedProduct.BrandName);
        }

        public void CopyProductsInParallel(IEnumerable<SetupProductInfo> setupProductInfos)
        {
            // Parallel.ForEach returns only when every product has finished; if any copy throws,
            // the errors come back together in an AggregateException.
            Parallel.ForEach(setupProductInfos, CopyProduct);
        }
    }
}
