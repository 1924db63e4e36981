/*
 * Signs every .msi found under MsiRoot, including those in nested folders, through the signature
 * provider.
 */
using System;
using System.IO;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.DigitalSign
{
    /// <summary>
    /// Signs the built setups (every MSI under MsiRoot).
    /// </summary>
    public class DigitalSignSetupsBlock : IDigitalSignSetupsBlock
    {
        private readonly IBuildInfo m_BuildInfo;
        private readonly IDigitalSignatureProvider m_DigitalSignatureProvider;

        public DigitalSignSetupsBlock(IBuildInfo buildInfo, IDigitalSignatureProvider digitalSignatureProvider)
        {
            m_BuildInfo = buildInfo;
            m_DigitalSignatureProvider = digitalSignatureProvider;
        }

        public void Sign(Version version)
        {
            // AllDirectories includes an .msi at any depth; if none exist, SignFiles gets an empty
            // list and returns without starting signtool.
            m_DigitalSignatureProvider.SignFiles(Directory.GetFiles(m_BuildInfo.MsiRoot, "*.msi", SearchOption.AllDirectories));
        }
    }
}
