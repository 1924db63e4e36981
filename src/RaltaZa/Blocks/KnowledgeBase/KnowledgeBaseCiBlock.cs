/*
 * Compiles the knowledge base solution and then exports it as an HTML site for one brand. Build
 * runs the site compiler first. Export then prepares temporary folders under the binaries root and
 * starts the published site from _PublishedWebsites\KnowledgeBase through a launcher. It passes
 * that running launcher to the HTML site creator, and the path the creator returns becomes the
 * result. Only the cloud shell brand is exported, and its temp folder is the creation target.
 */
using ValraLor.Infrastructure.Common;
using ValraLor.Infrastructure.Common.ConfigWizard;
using RaltaZa.Helpers;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.KnowledgeBase
{
    using System.IO;

    public class KnowledgeBaseCiBlock : IKnowledgeBaseCiBlock
    {
        private readonly IRaltaZaLogger m_Logger;

        private readonly IPortalIisExpressLauncherFactory m_PortalIisExpressLauncherFactory;

        private readonly IHtmlSiteCreator m_HtmlSiteCreator;

        private readonly IKbSiteCompiler m_KbSiteCompiler;

        public KnowledgeBaseCiBlock(IRaltaZaLogger logger,
            IPortalIisExpressLauncherFactory portalIisExpressLauncherFactory, IHtmlSiteCreator htmlSiteCreator, IKbSiteCompiler kbSiteCompiler)
        {
            m_Logger = logger;
            m_PortalIisExpressLauncherFactory = portalIisExpressLauncherFactory;
            this.m_HtmlSiteCreator = htmlSiteCreator;
            this.m_KbSiteCompiler = kbSiteCompiler;
        }

        public KnowledgeBaseOutput Build(string solutionRoot, string binariesRoot)
        {
            // Runs before Export, which serves whatever sits in _PublishedWebsites under
            // binariesRoot once this returns.
            this.m_KbSiteCompiler.Compile(solutionRoot, binariesRoot);

            return this.Export(solutionRoot, binariesRoot);
        }

        private KnowledgeBaseOutput Export(string solutionRoot, string binariesRoot)
        {
            var kbSiteRootPath = Path.Combine(binariesRoot, "_PublishedWebsites", "KnowledgeBase");
            var tempKbBinaryPath = Path.Combine(binariesRoot, "KnowledgeBaseTempSites");
            var tempHtmlTestShell = Path.Combine(tempKbBinaryPath, "TempHtmlTestShell");
            var tempHtmlCloudShell = Path.Combine(tempKbBinaryPath, "TempHtmlCloudShell");
            
            // Both temp folders are created first if absent; an existing folder is left as it is.
            CheckForTempFolders(tempHtmlTestShell, tempHtmlCloudShell);
            // A missing site folder is only logged. Execution continues, and the launcher is still
            // created for that path.
            if (!Directory.Exists(kbSiteRootPath))
                m_Logger.Info("Path to the folder: " + kbSiteRootPath + " doesnt exists.");
            IPortalIisExpressLauncher iisExpressLauncher = m_PortalIisExpressLauncherFactory.CreateLauncher(kbSiteRootPath);
            var tempKbPath = Path.GetTempPath();

            // The launcher is restarted with the system temp folder before it is handed to the
            // site creator below.
            iisExpressLauncher.RestartPortalIisExpress(null, sysTempFolder: tempKbPath);

            var cloudShellPath = m_HtmlSiteCreator.CreateHtmlSite(iisExpressLauncher, solutionRoot, BrandName.CloudShell.ToString(), tempHtmlCloudShell);

            return new KnowledgeBaseOutput(){ NewCloudShellPath = cloudShellPath};
        }

        private void CheckForTempFolders(string testShellFolder, string cloudShellFolder)
        {
            if (!Directory.Exists(testShellFolder))
            {
                Directory.CreateDirectory(testShellFolder);
                m_Logger.Info("TempHtmlTestShell not existing, created!");
            }
            if (!Directory.Exists(cloudShellFolder))
            {
                Directory.CreateDirectory(cloudShellFolder);
                this.m_Logger.Info("TempHtmlCloudShell not existing, created!");
            }
        }
    }
}
