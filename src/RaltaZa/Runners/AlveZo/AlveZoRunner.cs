/*
 * Publishes a freshly packed package. The working directory is optionally checked out from source
 * control, the pitcher dev branch is pulled, the package is packed, and the produced file is
 * copied into the pitcher location and committed and pushed to dev. All paths and the checkout
 * switch come from the injected settings, and any checkout is undone afterwards whether or not a
 * step failed.
 */
using System.IO.Abstractions;
using RaltaZa.Blocks.Pitcher;
using RaltaZa.Blocks.AlveZo;
using RaltaZa.Helpers.TeamFoundation;
using ValraLor.Infrastructure.Common.Helpers;

namespace RaltaZa.Runners.AlveZo
{
    public class AlveZoRunner : IRunner
    {
        private readonly IFileSystem m_FileSystem;
        private readonly IPitcherBlock m_PitcherBlock;
        private readonly IAlveZoBlock m_AlveZoBlock;
        private readonly IAlveZoSettings m_AlveZoSettings;
        private readonly ITeamFoundationWrapper m_TeamFoundationWrapper;

        public AlveZoRunner(IPitcherBlock pitcherBlock, IAlveZoBlock alveZoBlock, IFileSystem fileSystem, IAlveZoSettings alveZoSettings, ITeamFoundationWrapper teamFoundationWrapper)
        {
            m_PitcherBlock = pitcherBlock;
            m_AlveZoBlock = alveZoBlock;
            m_FileSystem = fileSystem;
            m_AlveZoSettings = alveZoSettings;
            m_TeamFoundationWrapper = teamFoundationWrapper;
        }



        #region Implementation of IRunner

        /// <summary>
        /// Steps run strictly in order and stop at the first exception; the finally block still
        /// runs, and then the exception propagates.
        /// </summary>
        public void Execute()
        {
            try
            {
                if (!m_AlveZoSettings.IgnoreCheckout)
                {
                    m_TeamFoundationWrapper.CheckoutRecursively(new[] { m_AlveZoSettings.WorkingDirectory });
                }
                m_PitcherBlock.Pull("dev");
                m_AlveZoBlock.Pack(m_AlveZoSettings.WorkingDirectory);
                // Overwrites any file that already exists at the destination.
                m_FileSystem.File.Copy(m_AlveZoSettings.SourceFileName, m_AlveZoSettings.PitcherDestinationPath, true);
                m_PitcherBlock.CommitPush("dev", m_AlveZoSettings.PitcherDestinationPath);
            }
            finally
            {
                // Guarded by the same flag as the checkout, so Undo runs only when a checkout was
                // attempted.
                if (!m_AlveZoSettings.IgnoreCheckout)
                {
                    m_TeamFoundationWrapper.Undo(m_AlveZoSettings.WorkingDirectory.AsArray());
                }                
            }
        }

        #endregion

        #region Implementation of IChainableRunnerElement

        public string Name
        {
            get { return GetType().Name; }
        }

        #endregion
    }
}
