using System;
using Microsoft.Win32;

namespace RaltaZa.Runners.Ding
{
    /// <summary>
    /// The user's environment variables: Environment's User scope on Windows (kept in HKCU\Environment); under Mono on Unix,
    /// where that scope is not kept, the same HKCU\Environment key of Mono's file-backed registry (~/.mono/registry).
    /// </summary>
    internal static class UserEnvironment
    {
        private const string EnvironmentKey = "Environment";

        /// <summary>
        /// Mono reports Unix or MacOSX here. Every other platform takes the Windows path.
        /// </summary>
        private static bool IsUnix
        {
            get { return Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX; }
        }

        public static void Set(string name, string value)
        {
            if (!IsUnix)
            {
                // This writes the User scope only. The current process environment is not changed.
                Environment.SetEnvironmentVariable(name, value, EnvironmentVariableTarget.User);
                return;
            }

            // CreateSubKey opens or creates the key, so the first Set works on an empty registry.
            using (var key = Registry.CurrentUser.CreateSubKey(EnvironmentKey))
            {
                key.SetValue(name, value);
            }
        }

        public static string Get(string name)
        {
            if (!IsUnix)
                return Environment.GetEnvironmentVariable(name, EnvironmentVariableTarget.User);

            using (var key = Registry.CurrentUser.OpenSubKey(EnvironmentKey))
            {
                // A missing key and a non-string value both read as null, which DingRunner treats
                // as off.
                return key == null ? null : key.GetValue(name) as string;
            }
        }
    }
}
