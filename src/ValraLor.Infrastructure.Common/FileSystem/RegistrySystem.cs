using Microsoft.Win32;

namespace ValraLor.Infrastructure.Common.FileSystem
{
    /// <summary>
    /// <see cref="IRegistrySystem"/> over Microsoft.Win32.RegistryKey. On Windows this is the real registry;
    /// under Mono on Unix it is Mono's file-backed registry (~/.mono/registry; LocalMachine under /etc/mono/registry
    /// or MONO_REGISTRY_PATH), where the view is ignored and key names come back lower-case
    /// (registry names are case-insensitive: compare them so).
    /// </summary>
    public class RegistrySystem : IRegistrySystem
    {
        public string[] GetSubKeyNames(string keyPath, RegistryHive hive, RegistryView view)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
            using (var key = OpenKey(baseKey, keyPath, false))
            {
                return key == null ? new string[0] : key.GetSubKeyNames();
            }
        }

        public object ReadValue(string keyPath, string valueName, RegistryHive hive, RegistryView view)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
            using (var key = OpenKey(baseKey, keyPath, false))
            {
                return key == null ? null : key.GetValue(valueName);
            }
        }

        public void WriteValue(string keyPath, string valueName, object value, RegistryHive hive, RegistryView view)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
            using (var key = string.IsNullOrEmpty(keyPath) ? baseKey : baseKey.CreateSubKey(keyPath))
            {
                key.SetValue(valueName, value);
            }
        }

        private static RegistryKey OpenKey(RegistryKey baseKey, string keyPath, bool writable)
        {
            return string.IsNullOrEmpty(keyPath) ? baseKey : baseKey.OpenSubKey(keyPath, writable);
        }
    }
}
