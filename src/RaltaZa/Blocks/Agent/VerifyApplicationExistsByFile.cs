/*
 * Base for checks that treat an application as installed when a known file exists. Subclasses
 * supply the display name and the path. Verify logs the missing path and throws a failure that
 * names only the application.
 */
using ValraLor.Infrastructure.Common.FileSystem;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Agent
{
    public abstract class VerifyApplicationExistsByFile
    {
        private readonly IFileSystem m_FileSystem;
        private readonly IRaltaZaLogger m_Logger;
        private readonly string m_AppName;
        private readonly string m_AppPath;

        protected VerifyApplicationExistsByFile(IFileSystem fileSystem, IRaltaZaLogger logger, string appName, string appPath)
        {
            m_FileSystem = fileSystem;
            m_Logger = logger;
            m_AppName = appName;
            m_AppPath = appPath;
        }

        /// <summary>
        /// Virtual so that derived checks can run this existence test first and then add steps of
        /// their own.
        /// </summary>
        public virtual void Verify()
        {
            var isExist = m_FileSystem.FileExists(m_AppPath);
            if (!isExist)
            {
                m_Logger.ErrorFormat("{0} not installed, file not found: {1}", m_AppName, m_AppPath);
                throw new RaltaZaFailedException(string.Format("{0} not installed", m_AppName));
            }
        }
    }
}
