/*
 * Compares two Dotfuscator map files. Each type renaming in the verified map, written as
 * module:oldname=newname, must also appear in this run's map; renamings that only the new map has
 * are allowed. A missing verified map only warns and skips the check, while missing renamings are
 * logged and then thrown as a failure.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Obfuscation
{
    /// <summary>
    /// Every renaming of the verified map (module, old name, new name) must be in the run's map, so that obfuscated names stay as released.
    /// </summary>
    public class CompareDotfuscatorMapFiles : ICompareDotfuscatorMapFiles
    {
        private readonly IRaltaZaLogger m_Logger;

        public CompareDotfuscatorMapFiles(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }

        public void Execute(string dotfuscatorMapPath, string verifiedDotfuscatorMapPath)
        {
            if (!File.Exists(verifiedDotfuscatorMapPath))
            {
                m_Logger.Warn("No verified map {0}; the map is not compared", verifiedDotfuscatorMapPath);
                return;
            }
            var renamings = Renamings(dotfuscatorMapPath);
            // Only verified-minus-new is checked, so a renaming that the new run adds is not
            // reported. Contains on the array scans it once for each verified renaming.
            var changed = Renamings(verifiedDotfuscatorMapPath).Where(r => !renamings.Contains(r)).ToArray();
            if (changed.Any())
            {
                m_Logger.ErrorFormat("Renamings missing from {0}: {1}", dotfuscatorMapPath, string.Join(", ", changed));
                throw new RaltaZaFailedException("Obfuscation map differs from the verified map");
            }
        }

        private static string[] Renamings(string mapPath)
        {
            // A type element with name A and newname b, under a parent whose name attribute is
            // Core.dll, gives "Core.dll:A=b". If a type or its parent lacks one of these
            // attributes, .Value throws.
            return XDocument.Load(mapPath).Descendants("type")
                .Select(t => t.Parent.Attribute("name").Value + ":" + t.Attribute("name").Value + "=" + t.Attribute("newname").Value).ToArray();
        }
    }
}
