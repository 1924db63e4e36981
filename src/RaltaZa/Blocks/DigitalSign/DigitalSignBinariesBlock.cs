/*
 * Gathers the .dll and .exe files that sit directly in BinariesRoot and passes them, sorted by
 * path, to the signature provider in one call.
 */
using System.IO;
using System.Linq;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.DigitalSign
{
    /// <summary>
    /// Signs the assemblies and programs at the top of BinariesRoot.
    /// </summary>
    public class DigitalSignBinariesBlock : IDigitalSignBinariesBlock
    {
        private readonly IBuildInfo m_BuildInfo;
        private readonly IDigitalSignatureProvider m_DigitalSignatureProvider;

        public DigitalSignBinariesBlock(IBuildInfo buildInfo, IDigitalSignatureProvider digitalSignatureProvider)
        {
            m_BuildInfo = buildInfo;
            m_DigitalSignatureProvider = digitalSignatureProvider;
        }

        public void Sign()
        {
            // GetFiles without a SearchOption looks only at the top folder, so subfolders are left
            // out; OrderBy merges the results of both patterns into one sorted list.
            m_DigitalSignatureProvider.SignFiles(new[] { "*.dll", "*.exe" }.SelectMany(pattern => Directory.GetFiles(m_BuildInfo.BinariesRoot, pattern)).OrderBy(f => f));
        }
    }
}
