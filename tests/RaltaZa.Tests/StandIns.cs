using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace RaltaZa.Tests
{
    /// <summary>
    /// Finds the stand-ins under the checkout's stubs/ folder.
    /// </summary>
    public static class StandIns
    {
        public static string Folder(string name)
        {
            var directory = new DirectoryInfo(Path.GetDirectoryName(typeof(StandIns).Assembly.Location));
            // Walks up until a folder holds stubs. At the root Parent is null, so a checkout
            // without stubs ends in a NullReferenceException.
            while (!Directory.Exists(Path.Combine(directory.FullName, "stubs")))
                directory = directory.Parent;
            return Path.Combine(directory.FullName, "stubs", name);
        }

        /// <summary>
        /// The folder of Mono's machine registry (HKLM, HKCR) in this process: Mono fixes it on first use, so MONO_REGISTRY_PATH
        /// (default: beside the tests) is set to it for the stand-ins this process starts.
        /// </summary>
        public static string MonoRegistry()
        {
            // A value set outside the tests is kept, and only a missing one gets the default.
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registry"));
            var keyHandler = typeof(RegistryKey).Assembly.GetType("Microsoft.Win32.KeyHandler");
            var machineStore = (string)keyHandler.GetProperty("MachineStore", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", machineStore);
            return machineStore;
        }
    }
}
