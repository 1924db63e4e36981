/*
 * Reads and writes the start settings of one named service straight in the registry through an
 * IRegistrySystem. Every access uses HKLM and the 64-bit view. The key path is fixed at
 * construction, and each property access queries the registry again without caching.
 */
using System;
using Microsoft.Win32;
using ValraLor.Infrastructure.Common.FileSystem;

namespace ValraLor.Infrastructure.Common.Utilities
{
    /// <summary>
    /// The start settings of a Windows service, read from and written to its registry key
    /// (HKLM\SYSTEM\CurrentControlSet\Services\&lt;name&gt;: "Start" and "DelayedAutostart").
    /// </summary>
    public class WindowsServiceInfo
    {
        private const string ServicesKey = @"SYSTEM\CurrentControlSet\Services\";

        private readonly IRegistrySystem m_RegistrySystem;
        private readonly string m_ServiceKey;

        public WindowsServiceInfo(string serviceName)
            : this(serviceName, new RegistrySystem())
        {
        }

        public WindowsServiceInfo(string serviceName, IRegistrySystem registrySystem)
        {
            if (string.IsNullOrEmpty(serviceName))
            {
                throw new ArgumentNullException("serviceName");
            }

            ServiceName = serviceName;
            m_RegistrySystem = registrySystem;
            // ServicesKey already ends in a backslash, so the name is appended directly:
            // "MyService" gives SYSTEM\CurrentControlSet\Services\MyService.
            m_ServiceKey = ServicesKey + serviceName;
        }

        public string ServiceName { get; private set; }

        public WindowsServiceStartupType StartupType
        {
            get
            {
                // A missing Start value is taken to mean the service is not installed, so reading
                // throws instead of returning a default.
                var value = m_RegistrySystem.ReadValue(m_ServiceKey, "Start", RegistryHive.LocalMachine, RegistryView.Registry64);
                if (value == null)
                {
                    throw new InvalidOperationException(string.Format("Service '{0}' is not installed (no registry value {1}\\Start).", ServiceName, m_ServiceKey));
                }

                // Convert.ToInt32 unboxes the stored number, and the cast has no range check. A
                // value outside 0 to 4 therefore comes back as an unnamed
                // WindowsServiceStartupType.
                return (WindowsServiceStartupType)Convert.ToInt32(value);
            }
            set
            {
                // Stores the enum's number, for example Manual as 3. Unlike the getter, the setter
                // does not first check that the service exists.
                m_RegistrySystem.WriteValue(m_ServiceKey, "Start", (int)value, RegistryHive.LocalMachine, RegistryView.Registry64);
            }
        }

        /// <summary>True when an automatic service starts delayed.</summary>
        public bool DelayedAutostart
        {
            get
            {
                var value = m_RegistrySystem.ReadValue(m_ServiceKey, "DelayedAutostart", RegistryHive.LocalMachine, RegistryView.Registry64);
                // A missing value reads as false and any non-zero number as true. The Start type
                // is not consulted here.
                return value != null && Convert.ToInt32(value) != 0;
            }
        }
    }
}
