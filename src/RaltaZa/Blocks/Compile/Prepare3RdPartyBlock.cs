/*
 * Copies third-party files into the build output. It takes the Build\Scripts\Copy\3rdParty.xml
 * file under the solution root as the copy definition and hands it to the copy wrapper. The
 * wrapper also gets the binaries root as the target, the build flavor and platform, and no brand.
 */
using System.IO;
using RaltaZa.Blocks.Setups;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Compile
{
    public class Prepare3RdPartyBlock : IPrepare3RdPartyBlock
    {
        private readonly IBuildInfo m_BuildInfo;
        private readonly ICopyFiles2Wrapper m_CopyFiles2Wrapper;

        public Prepare3RdPartyBlock(IBuildInfo buildInfo, ICopyFiles2Wrapper copyFiles2Wrapper)
        {
            m_BuildInfo = buildInfo;
            m_CopyFiles2Wrapper = copyFiles2Wrapper;
        }

        public void Prepare()
        {
            string importFilePath = Path.Combine(m_BuildInfo.SolutionRoot, @"Build\Scripts\Copy\3rdParty.xml");
            // A literal "NO SOURCE PATH" is passed as the source path argument.
            m_CopyFiles2Wrapper.CopyFiles(importFilePath, "NO SOURCE PATH", m_BuildInfo.BinariesRoot, m_BuildInfo.BuildFlavor,
                                          m_BuildInfo.Platform, ValraLor.Infrastructure.Common.ConfigWizard.BrandName.None);
        }
    }
}
