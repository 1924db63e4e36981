/*
 * Reads and adjusts System.Version values from several sources: the AssemblyVersion attribute in a
 * source file, the plain text of a version file, and the file and product version resources of a
 * built binary. Every reader first checks that the file exists through the injected file system
 * and throws FileNotFoundException if it does not. The binary readers then use FileVersionInfo,
 * which reads the actual disk. The hotfix and changeset readers share
 * ExtractAssemblyInformationalVersion, which parses the layout v{version}-{hotfix}, c{changeset}.
 */
using System;
using System.Diagnostics;
using System.IO.Abstractions;
using System.Text.RegularExpressions;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Helpers
{
    public class VersionHelper : IVersionHelper
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IFileSystem m_FileSystem;

        public VersionHelper(IRaltaZaLogger logger, IFileSystem fileSystem)
        {
            m_Logger = logger;
            m_FileSystem = fileSystem;
        }

        public string ReadAttributeFromAssemblyInfoFile(string filePath)
        {
            if (!m_FileSystem.File.Exists(filePath))
                throw new System.IO.FileNotFoundException(string.Format("File '{0}' not found", filePath));

            // The negative lookbehind (?<!//.*) rejects any match that has // earlier on the same
            // line. Because the dot does not cross newlines, a commented-out line such as //
            // [assembly: AssemblyVersion("1.0")] is skipped. The match runs to the last ')' on its
            // line.
            const string assemblyVersionPattern = @"(?<!//.*)AssemblyVersion\(.*\)|(?<!//.*)AssemblyVersionAttribute\(.*\)";
            var attributeRegex = new Regex(assemblyVersionPattern);

            var text = m_FileSystem.File.ReadAllText(filePath);

            var match = attributeRegex.Match(text);

            // Returns null when there is no attribute. UpdateVersionInAssemblyFilesBlock treats
            // null as "leave the file alone".
            return match.Success ? match.Value : null;
        }

        /// <summary>
        /// Adds each offset to its part. An undefined build or revision (-1) counts as 0, so the
        /// result always has four parts. For example, 2.3 advanced with build 1 gives 2.3.1.0.
        /// </summary>
        public Version AdvanceVersion(Version version, int major = 0, int minor = 0, int build = 0, int revision = 0)
        {
            var advancedVersion = new Version(version.Major + major, version.Minor + minor, Math.Max(version.Build, 0) + build, Math.Max(version.Revision, 0) + revision);

            m_Logger.Info(string.Format("Advanced version from {0} to {1}", version, advancedVersion));

            return advancedVersion;
        }

        public Version RemovePatchNumber(Version version)
        {
            return new Version(version.Major, version.Minor, version.Build);
        }

        public Version ReadFromTextFile(string path)
        {
            if (!m_FileSystem.File.Exists(path))
                throw new System.IO.FileNotFoundException(string.Format("File '{0}' not found", path));

            var text = m_FileSystem.File.ReadAllText(path);
            // The whole file text is parsed as one version string. Text that is not a valid
            // version makes Version.Parse throw.
            var version = Version.Parse(text);

            m_Logger.Info(string.Format("Version {0} was read from file '{1}'", version, path));

            return version;
        }

        public Version ReadFileVersionFromDll(string path)
        {
            if (!m_FileSystem.File.Exists(path))
                throw new System.IO.FileNotFoundException(string.Format("File '{0}' not found", path));

            var fileVersionInfo = FileVersionInfo.GetVersionInfo(path);
            
            // A binary with no file version resource returns null rather than throwing, so callers
            // must check for null.
            if (string.IsNullOrEmpty(fileVersionInfo.FileVersion))
            {
                m_Logger.Info(string.Format("Could not find file version in '{0}'", path));
                return null;
            }
            
            var version = Version.Parse(fileVersionInfo.FileVersion);
            m_Logger.Info(string.Format("Version {0} was read from file '{1}'", version, path));

            return version;
        }

        /// <summary>
        /// throwOnError is true here, so a malformed string ends in RaltaZaFailedException instead
        /// of a zero hotfix.
        /// </summary>
        public int ReadHotfixNumberFromDll(string path)
        {
            Version version;
            int hotfix;
            int changeset;
            ExtractAssemblyInformationalVersion(path, true, out version, out hotfix, out changeset);

            return hotfix;
        }

        /// <summary>
        /// When throwOnError is false and the string cannot be parsed, the method returns 0. A
        /// result of 0 can therefore mean changeset 0 or an unreadable value.
        /// </summary>
        public int ReadChangesetNumberFromDll(string path, bool throwOnError)
        {
            Version version;
            int hotfix;
            int changeset;
            if (ExtractAssemblyInformationalVersion(path, throwOnError, out version, out hotfix, out changeset))
                return changeset;

            return 0;
        }

        private bool ExtractAssemblyInformationalVersion(string path,
                                              bool throwOnError,
                                              out Version version,
                                              out int hotfix,
                                              out int changeset)
        {
            if (!m_FileSystem.File.Exists(path))
                throw new System.IO.FileNotFoundException(string.Format("File '{0}' not found", path));

            var assemblyInformationalVersion = FileVersionInfo.GetVersionInfo(path).ProductVersion;
            // A null product version, a missing ',' or '-' part, or a non-numeric piece all throw
            // inside this block and end up in the catch below.
            try
            {
                var parts = assemblyInformationalVersion.Split(',');
                var versionAndHotfixPart = parts[0].Trim();
                var changesetPart = parts[1].Trim();

                parts = versionAndHotfixPart.Split('-');
                version = Version.Parse(parts[0].TrimStart('v'));
                hotfix = int.Parse(parts[1]);
                changeset = int.Parse(changesetPart.TrimStart('c'));

                return true;
            }
            catch (Exception e)
            {
                if (throwOnError)
                {
                    m_Logger.ErrorFormat("Invalid AssemblyInformationalVersion string in file '{0}'. Value was: '{1}'. Error was: {2}",
                        path,
                        assemblyInformationalVersion,
                        e);
                    throw new RaltaZaFailedException("Invalid AssemblyInformationalVersion");
                }

                // The out parameters must be assigned before returning false, so they get null and
                // zero defaults.
                version = null;
                hotfix = 0;
                changeset = 0;
                return false;
            }
        }
    }
}
