/*
 * Removes generated JavaScript from the portal's Scripts\ng folder, but only when the solution is
 * build.sln. Every .js file with no .ts file of the same name beside it is checked out from
 * version control and deleted, along with its .js.map. Files are processed in parallel. Checkout
 * failures are ignored and delete failures only logged, so one bad file does not stop the rest. A
 * missing folder or a failed enumeration call aborts with RaltaZaFailedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;
using Microsoft.TeamFoundation.VersionControl.Client;
using RaltaZa.Helpers.TeamFoundation;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks
{
    public class JsTrashBlock : IJsTrashBlock
    {
        private readonly IFileSystem m_FileSystem;
        private readonly IRaltaZaLogger m_RaltaZaLogger;
        private readonly ITeamFoundationCheckout m_TeamFoundationCheckout;

        public JsTrashBlock(IFileSystem fileSystem, IRaltaZaLogger raltaZaLogger, ITeamFoundationCheckout teamFoundationCheckout)
        {
            m_FileSystem = fileSystem;
            m_RaltaZaLogger = raltaZaLogger;
            m_TeamFoundationCheckout = teamFoundationCheckout;
        }

        public void DeleteUnattachedJsFiles(string rootPath, string solutionName)
        {
            // Any other solution name, compared case-insensitively, makes the method return
            // without doing anything.
            if (!solutionName.Equals("build.sln", StringComparison.CurrentCultureIgnoreCase))
            {
                return;
            }
            var portalNg = Path.Combine(rootPath, "Portal", "WebSite", "Scripts", "ng");

            if (!m_FileSystem.Directory.Exists(portalNg))
            {
                throw new RaltaZaFailedException("Cannot find portal-ng dir");
            }

            IEnumerable<string> dirFiles = null;
            try
            {
                dirFiles = m_FileSystem.Directory.EnumerateFiles(portalNg, "*.js", SearchOption.AllDirectories);
            }
            catch (Exception ex)
            {
                m_RaltaZaLogger.Error("[JsTrashBlock]: Failed to enumerate the ng directory of the portal", ex);
                throw new RaltaZaFailedException("Failed to enumerate the ng directory of the portal");
            }

            Parallel.ForEach(dirFiles,
                f =>
                {
                    // e.g. app.js beside app.ts is kept, while orphan.js alone is deleted together
                    // with orphan.js.map.
                    if (!m_FileSystem.File.Exists(Path.ChangeExtension(f, ".ts")))
                    {
                        CheckoutFile(f);
                        DeleteFile(f);

                        var mapFile = Path.ChangeExtension(f, ".js.map");
                        if (m_FileSystem.File.Exists(mapFile))
                        {
                            DeleteFile(mapFile);
                        }
                    }
                });
        }

        /// <summary>
        /// Any error from the checkout is swallowed, so deletion still goes ahead.
        /// </summary>
        private void CheckoutFile(string s)
        {
            try
            {
                m_TeamFoundationCheckout.Checkout(new[] {s});
            }
            catch (Exception)
            {
            }
        }

        private void DeleteFile(string file)
        {
            try
            {
                m_FileSystem.File.Delete(file);
            }
            catch (Exception e)
            {
                m_RaltaZaLogger.Warn("[JsTrashBlock]: Failed to delete the file {0}. Error: {1}", file, e);
            }
        }
    }
}
