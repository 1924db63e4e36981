/*
 * Registers the LangCodeGenerator assembly that sits beside this executable and hooks it into the
 * installed Visual Studio versions. Install runs regasm /codebase on the DLL. It then fills an
 * embedded .reg template once for each VisualStudio.DTE.* class key and imports each file silently
 * with regedit. Last, unless a marker file already holds the configured version, it runs devenv
 * /setup in parallel for every Visual Studio 11 or later found in the 32-bit registry view. The
 * marker is written only when all those runs succeed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using RaltaZa.Helpers;
using RaltaZa.Logging;
using RaltaZa.Runners;
using ValraLor.Infrastructure.Common.FileSystem;
using ValraLor.Infrastructure.Common.Helpers;
using Microsoft.Win32;

namespace RaltaZa.Blocks.DevEnv
{
    public class LangGeneratorInstallBlock : ILangGeneratorInstallBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IRegistrySystem m_RegistrySystem;
        private readonly IFileSystem m_FileSystem;
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;

        public LangGeneratorInstallBlock(IRaltaZaLogger logger, IRegistrySystem registrySystem, IFileSystem fileSystem, IProcessRunnerHelper processRunnerHelper)
        {
            m_Logger = logger;
            m_RegistrySystem = registrySystem;
            m_FileSystem = fileSystem;
            m_ProcessRunnerHelper = processRunnerHelper;
        }

        public void Install()
        {
            string langGenratorpath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty, "LangCodeGenerator", "LangCodeGenerator.dll");
            string arguments = string.Format("/codebase \"{0}\"", langGenratorpath);
            m_ProcessRunnerHelper.Run(@"C:\Windows\Microsoft.NET\Framework\v4.0.30319\regasm.exe", arguments, null, 0, true, true);

            // PrepareRegFiles is lazy: each .reg file is created only when the loop reaches it. A
            // missing template therefore throws during the loop, after any earlier files were
            // already imported.
            IEnumerable<string> regFiles = PrepareRegFiles(langGenratorpath);

            foreach (string regFile in regFiles)
            {
                try
                {
                    arguments = string.Format("/s \"{0}\"", regFile);
                    m_ProcessRunnerHelper.Run("regedit.exe", arguments, null, 0, true, true);
                }
                finally
                {
                    // The temporary file is deleted whether or not the import succeeded. An
                    // exception from Run still propagates after the delete and skips the remaining
                    // versions.
                    m_FileSystem.DeleteFile(regFile, false);
                }
            }

            // The version check only gates devenv /setup; regasm and the registry imports above
            // run on every Install.
            if (ShouldRunDevenvSetup())
            {
                if (!RunDevenvSetupInParallel())
                    throw new RaltaZaFailedException("Error Running devenv /setup");
            }
        }

        private bool RunDevenvSetupInParallel()
        {
            m_Logger.Info(@"Running ""devenv /setup"", this will take a few long minutes ...");

            // Subkey names are version strings such as 12.0. Names that do not parse as numbers
            // are ignored, and versions below 11 such as 10.0 are skipped.
            string[] versions = m_RegistrySystem.GetSubKeyNames(@"SOFTWARE\Microsoft\VisualStudio", RegistryHive.LocalMachine, RegistryView.Registry32);
            List<Task> tasks = new List<Task>();

            bool result = true;

            foreach (string version in versions)
            {
                double vsVersion;
                // InvariantCulture makes 12.0 parse the same way under any locale's decimal
                // separator.
                if (double.TryParse(version, NumberStyles.Float, CultureInfo.InvariantCulture, out vsVersion) && vsVersion >= 11)
                {
                    var vsInstallDir = m_RegistrySystem.ReadValue(@"SOFTWARE\Microsoft\VisualStudio\" + version, "InstallDir", RegistryHive.LocalMachine, RegistryView.Registry32);
                    if (vsInstallDir != null)
                        tasks.Add(Task.Run(() =>
                        {
                            // Several tasks may write result at the same time. They only ever set
                            // it to false, so one failed setup leaves the overall result false.
                            if (!RunDevenvSetup(vsInstallDir)) result = false;
                        }));
                }
            }
            // Wait rethrows a faulted task's exception wrapped in AggregateException. That ends
            // the method before later tasks are awaited or the marker is written.
            foreach (Task task in tasks) task.Wait();

            // If no eligible Visual Studio is found, the method returns true but writes no marker,
            // so the next Install checks again.
            if (result && tasks.Count > 0)
                m_FileSystem.WriteAllText(LastVersionFile, Version.ToString(), false);
            return result;
        }

        private bool RunDevenvSetup(object vsInstallerDir)
        {
            string devenvPath = System.IO.Path.Combine(vsInstallerDir.ToString(), "devenv.exe");

            m_Logger.Info("{0} /setup ...", devenvPath);
            // Success is judged only by exit code 0.
            RunResult result = m_ProcessRunnerHelper.Run(devenvPath, "/setup", null, 0, false, true);
            if (result.ExitCode != 0)
                return false;

            return true;
        }

        private static int Version { get { return RaltaZaAppSettings.Instance.LangGeneratorInstallVersion.Value; } }

        private static string LastVersionFile
        {
            get { return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty, "LangGeneratorInstallVersion.txt"); }
        }

        /// <summary>
        /// Returns false only when the marker file exists and parses to an integer equal to
        /// Version. A missing, empty or non-numeric file means setup runs.
        /// </summary>
        private bool ShouldRunDevenvSetup()
        {
            if (m_FileSystem.FileExists(LastVersionFile))
            {
                try
                {
                    int lastVersion = int.Parse(m_FileSystem.ReadAllText(LastVersionFile));
                    if (lastVersion == Version) return false;
                }
                catch { }
            }
            return true;
        }

        private IEnumerable<string> PrepareRegFiles(string dllPath)
        {
            // Scans the top-level HKEY_CLASSES_ROOT names in the 32-bit view. For example,
            // VisualStudio.DTE.12.0 yields the version text 12.0 for the template.
            return m_RegistrySystem.GetSubKeyNames("", RegistryHive.ClassesRoot, 
                RegistryView.Registry32)
                    .Where(x => x.StartsWith("VisualStudio.DTE."))
                    .Select(x => PrepareRegFile(dllPath, x.Substring("VisualStudio.DTE.".Length)));
        }

        private string PrepareRegFile(string dllPath, string vsVersion)
        {
            string resourceName = typeof(LangGeneratorInstallBlock).Namespace + ".LangGeneratorCustomToolRegistryTemplate.reg";
            string content = AssemblyHelper.GetStringFromResource(resourceName, Assembly.GetExecutingAssembly());
            if (content == null) throw new Exception("Reosurce not found: " + resourceName);
            
            // Backslashes are doubled because .reg string values escape them: C:\Tools\x.dll
            // becomes C:\\Tools\\x.dll.
            dllPath = dllPath.Replace(@"\", @"\\");
            string resultContent = content.Replace("{Path to LangCodeGenerator.dll}", dllPath).Replace("{VS Version}", vsVersion);

            // GetTempFileName creates an empty file with a unique name, which is then overwritten
            // with the filled template.
            string regFile = Path.GetTempFileName();
            m_FileSystem.WriteAllText(regFile, resultContent, false);
            return regFile;
        }
    }
}
