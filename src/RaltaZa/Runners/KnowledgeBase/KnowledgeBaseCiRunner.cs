/*
 * Builds the knowledge base, checks the length of its CloudShell output path, indexes that
 * folder's HTML for search, and packs the folder into help.zip under the HTML site root, checking
 * the zip out of and back into Team Foundation around the write. The steps run strictly in order
 * with no exception handling, so any failure stops the remaining steps.
 */
using System.IO;
using Autofac.Extras.DynamicProxy2;
using ValraLor.Infrastructure.Common.CopyFiles;
using ValraLor.Infrastructure.Common.Utilities;
using RaltaZa.Blocks.HtmlIndexing;
using RaltaZa.Blocks.KnowledgeBase;
using RaltaZa.Blocks.Setups;
using RaltaZa.Helpers.TeamFoundation;

namespace RaltaZa.Runners.KnowledgeBase
{
    /// <summary>
    /// Calls made through the IRunner interface are routed to the interceptor registered under this
    /// name.
    /// </summary>
    [Intercept("LoggingInterceptor")]
    public class KnowledgeBaseCiRunner : IRunner
    {
        private readonly IHtmlIndexingBlock m_HtmlIndexingBlock;
        private readonly IKnowledgeBaseCiArgs m_Args;
        private readonly IKnowledgeBaseCiBlock m_KnowledgeBaseCiBlock;
        private readonly IFolderInfoHelper m_FolderInfoHelper;
        private readonly ITeamFoundationWrapper m_TeamFoundationWrapper;

        public KnowledgeBaseCiRunner(IKnowledgeBaseCiArgs args, 
            IKnowledgeBaseCiBlock knowledgeBaseCiBlock, 
            IHtmlIndexingBlock htmlIndexingBlock,
            IFolderInfoHelper folderInfoHelper,
            ITeamFoundationWrapper teamFoundationWrapper)
        {
            m_HtmlIndexingBlock = htmlIndexingBlock;
            m_Args = args;
            m_KnowledgeBaseCiBlock = knowledgeBaseCiBlock;
            m_FolderInfoHelper = folderInfoHelper;
            m_TeamFoundationWrapper = teamFoundationWrapper;
        }

        public void Execute()
        {
            var kbLocation = m_KnowledgeBaseCiBlock.Build(m_Args.SolutionRoot, m_Args.BinariesRoot);
            // The check runs before indexing and zipping, with 100 as the limit.
            m_FolderInfoHelper.VerifyPathLength(kbLocation.NewCloudShellPath, 100);

            // The search index file is written inside the folder that is zipped next, so it ships
            // in help.zip.
            m_HtmlIndexingBlock.IndexDirectory(Path.Combine(kbLocation.NewCloudShellPath, "Scripts", "tipuesearch_content-cloudshell.js"), kbLocation.NewCloudShellPath);

            var cloudShellHelpzipPath = Path.Combine(m_Args.HtmlSiteRoot, "CloudShell", "help.zip");
            // The zip is checked out before it is overwritten and checked in only after
            // SaveZipFile has finished.
            m_TeamFoundationWrapper.Checkout(new [] { cloudShellHelpzipPath });

            var zipManager = new ZipManager();
            zipManager.AddDirectory(kbLocation.NewCloudShellPath);
            zipManager.SaveZipFile(cloudShellHelpzipPath);

            m_TeamFoundationWrapper.Checkin(new [] { cloudShellHelpzipPath }, "Help updated");
        }

        public string Name
        {
            get { return GetType().Name; }
        }
    }
}
