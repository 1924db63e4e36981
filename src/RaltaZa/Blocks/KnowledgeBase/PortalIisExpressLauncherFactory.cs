/*
 * Creates a new PortalIisExpressLauncher for each requested site root path, handing every launcher
 * the one logger this factory received at construction.
 */
using RaltaZa.Helpers;
using RaltaZa.Logging;

namespace RaltaZa.Blocks.KnowledgeBase
{
    public class PortalIisExpressLauncherFactory : IPortalIisExpressLauncherFactory
    {
        private readonly IRaltaZaLogger m_Log;

        public PortalIisExpressLauncherFactory(IRaltaZaLogger log)

        {
            m_Log = log;
        }

        public IPortalIisExpressLauncher CreateLauncher(string kbSiteRootPath)
        {
            return new PortalIisExpressLauncher(kbSiteRootPath, m_Log);
        }
    }
}
