/*
 * Starts, finds and stops the local configuration service process, and opens its web page. The
 * executable path is built from the service product's drop folder under the build's drop root.
 * Both the start check and KillService find a running instance by comparing that path against each
 * process with the same name, so the path property and the lookup must stay in step.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using RaltaZa;
using RaltaZa.Blocks;
using RaltaZa.Runners.Lazy.Config2;
using ValraLor.Infrastructure.Common.ConfigWizard;
using ValraLor.Infrastructure.Common.ProductInformation;

namespace RaltaZa.Runners.Lazy.Config2
{
    class Config2Helper : IConfig2Helper
    {
        private readonly IBuildInfo m_BuildInfo;

        public Config2Helper(IBuildInfo buildInfo)
        {
            m_BuildInfo = buildInfo;
        }

        /// <summary>
        /// Returns true only when this call launched a new instance, and Frost uses that to decide
        /// whether to open the page.
        /// </summary>
        public bool RunServiceIfNeeded()
        {
            // only runs console mode, because you dont want to have to kill it yourself
            // killing it coincides with killing your build
            if (FindQsConfigServiceProcess() == null)
            {
                Process.Start(QsConfigServiceExePath, "console");
                return true;
            }

            return false;
        }

        public void OpenConfigPage(ProductId productId)
        {
            // The product id is ignored, so every product opens the same address.
            Process.Start(ConfigHostApiAddress);
        }

        public string ConfigHostApiAddress
        {
            get { return string.Format("http://localhost:{0}",  8027); }
        }

        private string QsConfigServiceExePath
        {
            get
            {
                // get the path to the exe from the drop folder
                var configServiceProduct = ProductInformationHelper.GetProduct(ProductId.QsConfig, BrandName.CloudShell);
                var dropFolder = configServiceProduct.GetDropFolder(m_BuildInfo.DropRoot);
                var exePath = Path.Combine(dropFolder, "QsConfigService.exe");
                return Path.GetFullPath(exePath);
            }
        }

        private Process FindQsConfigServiceProcess()
        {
            var processPath = QsConfigServiceExePath.ToLower();
            return Process
                .GetProcessesByName("QsConfigService")
                .FirstOrDefault(x => Path.GetFullPath(x.MainWindowTitle).ToLower() == processPath);
        }

        public void KillService()
        {
            var process = FindQsConfigServiceProcess();
            if (process == null) return;
            // Any failure from Kill, such as the process having already exited, is swallowed, so
            // this step never throws.
            try
            {
                process.Kill();
            }
            catch
            {
                // ignored
            }
        }
    }


}
