/*
 * Downloads a locally served portal page with the external mirroring tool configured by the
 * HttrackPath setting, run as a child process, and returns the folder holding the static copy.
 * CreateHtmlSite builds the URL from the launcher's port and the brand name, clears the previous
 * output folder, runs the tool, logs the tool's own log file, and makes the downloaded start page
 * the folder's index.html.
 */
using System;
using System.IO;
using System.Linq;
using RaltaZa.Helpers;
using RaltaZa.Logging;

namespace RaltaZa.Blocks.KnowledgeBase
{
    public class HtmlSiteCreator : IHtmlSiteCreator
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;

        public HtmlSiteCreator(IProcessRunnerHelper processRunnerHelper, IRaltaZaLogger logger)
        {
            m_ProcessRunnerHelper = processRunnerHelper;
            m_Logger = logger;
        }

        public string CreateHtmlSite(IPortalIisExpressLauncher launcher, string solutionRoot, string brandName, string tempFolder)
        {
            // The configured tool path is taken relative to the solution root, and its directory
            // becomes the working directory for the run.
            var exePath = Path.Combine(solutionRoot, RaltaZaAppSettings.Instance.HttrackPath.Value);
            var toolsPath = Path.GetDirectoryName(exePath);
            var siteToDownload = string.Format("http://localhost:{0}/?brandName={1}", launcher.IisExpressPort, Uri.EscapeDataString(brandName ?? string.Empty));
            // The tool writes into a host-and-port subfolder of tempFolder, such as
            // tempFolder\localhost_8080, so this is the path returned.
            var folderToPlaceDownloadedSite = Path.Combine(tempFolder, "localhost_" + launcher.IisExpressPort);
            // Any copy left by an earlier run is removed first so that its files do not mix with
            // the new download.
            if (Directory.Exists(folderToPlaceDownloadedSite))
            {
                new DirectoryInfo(folderToPlaceDownloadedSite).Delete(true);
                m_Logger.Info(string.Format("Directory: {0} DELETED.", folderToPlaceDownloadedSite));
            }
            // The URL and the output root are quoted so that paths with spaces survive, and the
            // output root is tempFolder itself, not the subfolder.
            var arguments = string.Format(@"""{0}"" -O ""{1}""  -q -w -A10000000 -c300 -%F """"", siteToDownload, tempFolder);
            m_ProcessRunnerHelper.Run(exePath, arguments, toolsPath);

            LogHtTrack(tempFolder);
            RenameIndex(folderToPlaceDownloadedSite);

            return folderToPlaceDownloadedSite;
        }

        /// <summary>
        /// Reads hts-log.txt from the output root and logs the whole log as an error if it contains
        /// "Error:". No format arguments are passed, so braces in the log are not parsed as
        /// placeholders.
        /// </summary>
        private void LogHtTrack(string tempFolder)
        {
            var htmlLog = File.ReadAllText(Path.Combine(tempFolder, "hts-log.txt"));
            if (htmlLog.Contains("Error:"))
                m_Logger.ErrorFormat(htmlLog);
            else
                m_Logger.Info("HTTrack finished!!!");
        }

        /// <summary>
        /// Uses the first index*.html file not already named index.html as the start page. If there
        /// is none, only an info line is logged.
        /// </summary>
        private void RenameIndex(string innerTempFolder)
        {
            string indexFile = Directory.GetFiles(innerTempFolder, "index*.html").FirstOrDefault(f => Path.GetFileName(f) != "index.html");
            if (!string.IsNullOrWhiteSpace(indexFile))
            {
                // Any existing index.html is removed first because File.Move throws when the
                // destination already exists.
                File.Delete(Path.Combine(innerTempFolder, "index.html"));
                File.Move(indexFile, Path.Combine(innerTempFolder, "index.html"));
                File.Delete(indexFile);
            }
            else
                m_Logger.Info("Index file not found in:" + innerTempFolder);
        }
    }
}
