/*
 * Starts or restarts an IIS Express process serving the portal from a given folder on a chosen or
 * free port. RestartPortalIisExpress stops any process this instance started, settles the port,
 * fills the placeholders of a config template from the portal folder and writes it to a temp
 * folder, then launches iisexpress.exe from the install path found in the registry with that
 * config. The port property re-checks availability on every read and falls back to a port the OS
 * hands out.
 */
using System;
using System.Globalization;
using System.IO;
using RaltaZa.Logging;
using ValraLor.Infrastructure.Common.FileSystem;
using ValraLor.Infrastructure.Common.Helpers;
using ValraLor.Infrastructure.Common.Utilities.IIS;

namespace RaltaZa.Helpers
{
    public class PortalIisExpressLauncher : IPortalIisExpressLauncher
    {
        private const string LogCategory = "Iis Process Launcher";
        private int m_IisExpressPort;
        /// <summary>
        /// Static, so each new launcher overwrites the path used by every instance.
        /// </summary>
        private static string portalExecutingPath;

        private IisExpressProcessManager m_IisExpressProcessManager;
        private readonly IRaltaZaLogger m_Logger;

        /// <summary>
        /// Each read re-checks that a chosen port is still free and replaces it if not, so two
        /// reads can return different numbers; a stored 0 means none chosen yet.
        /// </summary>
        public int IisExpressPort
        {
            get
            {
                if (m_IisExpressPort != 0)
                {
                    if (!PortHelper.IsPortFree(m_IisExpressPort))
                    {
                        m_Logger.Info("Port is not free: " + m_IisExpressPort);
                        m_IisExpressPort = GetFreePort();
                        m_Logger.Info("Started at new free Port: " + m_IisExpressPort);
                    }
                }
                else
                    m_IisExpressPort = GetFreePort();

                return m_IisExpressPort;
            }
            // A requested port that is taken is swapped for a free one, so the stored port can
            // differ from the one asked for.
            private set
            {
                if (!PortHelper.IsPortFree(value))
                {
                    m_Logger.Info("Port is not free: " + value);
                    value = GetFreePort();
                    m_Logger.Info("Started at new free Port: " + value);
                }
                m_IisExpressPort = value;
            }
        }

        public PortalIisExpressLauncher(string path, IRaltaZaLogger logger)
        {
            portalExecutingPath = path;
            m_Logger = logger;
        }

        public void RestartPortalIisExpress(int? port, string sysTempFolder)
        {
            StopIisExpressIfNeeded();

            var registrySystem = new RegistrySystem();
            var iisExpressInstallPath = new IisExpressHelper(registrySystem).GetInstallPath();
            var originalAppHostConfigFile = Path.Combine(portalExecutingPath, "PortalIisExpress80AppHost.config");

            // A null port keeps the current one, or picks a free one if none is set.
            var portalPort = InitPortalPort(port);

            string appHostConfigFile;

            PreapreAppHostConfigFile(originalAppHostConfigFile, portalExecutingPath, portalPort, out appHostConfigFile, sysTempFolder);

            m_IisExpressProcessManager = new IisExpressProcessManager(Path.Combine(iisExpressInstallPath, "iisexpress.exe"), appHostConfigFile, m_Logger);

            var startedMessage = string.Format("IIS Express Started. Port={0} PID={1} Path={2}.", portalPort, m_IisExpressProcessManager.IisExpressProcessId, portalExecutingPath);
            Console.WriteLine(startedMessage);
            m_Logger.Info(startedMessage);
        }

        private void StopIisExpressIfNeeded()
        {
            if (m_IisExpressProcessManager == null)
                return;

            m_IisExpressProcessManager.Stop(m_Logger);
            m_IisExpressProcessManager = null;
        }

        private int InitPortalPort(int? port)
        {
            // For example, asking for 8080 while 8080 is in use stores a free OS-chosen port
            // instead, and that is the port written into the config.
            if (port.HasValue && port.Value != IisExpressPort)
                IisExpressPort = port.Value;

            return IisExpressPort;
        }

        /// <summary>
        /// Replaces every [QS_PORTAL_ROOT] and [QS_PORTAL_PORT] placeholder and writes a
        /// fixed-named copy into the temp folder, overwriting any earlier one; the template stays
        /// unchanged.
        /// </summary>
        static void PreapreAppHostConfigFile(string appHostConfigFileTemplate, string portalPath, int portalPort, out string appHostConfigFile, string sysTempFolder)
        {
            var appHostConfigFileText = File.ReadAllText(appHostConfigFileTemplate);
            appHostConfigFileText = appHostConfigFileText.Replace("[QS_PORTAL_ROOT]", portalPath);
            appHostConfigFileText = appHostConfigFileText.Replace("[QS_PORTAL_PORT]", portalPort.ToString(CultureInfo.InvariantCulture));

            appHostConfigFile = Path.Combine(sysTempFolder, "PortalIisExpressAppHost.config");
            File.WriteAllText(appHostConfigFile, appHostConfigFileText);
        }

        private int GetFreePort()
        {
            int freePort;
            try
            {
                freePort = PortHelper.GetFreePortFromWindows();
            }
            catch (Exception ex)
            {
                m_Logger.Error(LogCategory, ex);
                // A failure is logged and 0 returned, which the port property then treats as not
                // yet chosen.
                freePort = 0;
            }
            return freePort;
        }
    }
}
