using Microsoft.Win32;

namespace ValraLor.Infrastructure.Common.FileSystem
{
    /// <summary>
    /// Reads and writes the registry (key paths relative to a hive, e.g. @"SOFTWARE\Microsoft\VisualStudio").
    /// </summary>
    public interface IRegistrySystem
    {
        /// <summary>The names of the key's sub-keys; an empty array when the key does not exist.</summary>
        string[] GetSubKeyNames(string keyPath, RegistryHive hive, RegistryView view);

        /// <summary>The value, or null when the key or the value does not exist.</summary>
        object ReadValue(string keyPath, string valueName, RegistryHive hive, RegistryView view);

        /// <summary>Writes the value, creating the key when missing.</summary>
        void WriteValue(string keyPath, string valueName, object value, RegistryHive hive, RegistryView view);
    }
}
