/*
 * Locates the IIS Express folder again on every call, with no cached result. Registry reads go
 * through the injected IRegistrySystem, while the Program Files fallback checks the disk directly.
 * When neither place gives a folder, the DirectoryNotFoundException names both places that were
 * searched.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using ValraLor.Infrastructure.Common.FileSystem;

namespace ValraLor.Infrastructure.Common.Utilities.IIS
{
    /// <summary>
    /// Finds the IIS Express installation.
    /// </summary>
    public class IisExpressHelper
    {
        private const string IisExpressKey = @"SOFTWARE\Microsoft\IISExpress";

        private readonly IRegistrySystem m_RegistrySystem;

        public IisExpressHelper(IRegistrySystem registrySystem)
        {
            if (registrySystem == null)
            {
                throw new ArgumentNullException("registrySystem");
            }

            m_RegistrySystem = registrySystem;
        }

        /// <summary>
        /// The folder of iisexpress.exe: the InstallPath of the highest version under HKLM\SOFTWARE\Microsoft\IISExpress
        /// (64-bit view, then 32-bit), else "IIS Express" under Program Files when it exists.
        /// </summary>
        public string GetInstallPath()
        {
            foreach (var view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                // Subkeys whose names do not parse as a Version are skipped. The rest are sorted
                // as Versions, not as text, so "10.0" comes before "8.0" even though it would sort
                // after it as a string.
                var versions = m_RegistrySystem.GetSubKeyNames(IisExpressKey, RegistryHive.LocalMachine, view)
                    .Select(name => new { Name = name, Version = ParseVersion(name) })
                    .Where(x => x.Version != null)
                    .OrderByDescending(x => x.Version);

                foreach (var version in versions)
                {
                    // When a version key has no string InstallPath, the search continues instead
                    // of stopping. This covers a missing value, an empty one, or one of another
                    // type (which `as` turns into null). The next lower version is tried, and then
                    // the 32-bit view.
                    var installPath = m_RegistrySystem.ReadValue(IisExpressKey + "\\" + version.Name, "InstallPath", RegistryHive.LocalMachine, view) as string;
                    if (!string.IsNullOrEmpty(installPath))
                    {
                        return installPath;
                    }
                }
            }

            // Program Files is resolved for the running process, so a 32-bit process on 64-bit
            // Windows gets the x86 folder here.
            var programFilesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "IIS Express");
            if (Directory.Exists(programFilesPath))
            {
                return programFilesPath;
            }

            throw new DirectoryNotFoundException("IIS Express is not installed: no InstallPath under HKLM\\" + IisExpressKey + " and no " + programFilesPath);
        }

        private static Version ParseVersion(string name)
        {
            Version version;
            // Version.TryParse needs two to four numeric parts, so "10.0" parses, while "10" or
            // "v10" gives null and is skipped.
            return Version.TryParse(name, out version) ? version : null;
        }
    }
}
