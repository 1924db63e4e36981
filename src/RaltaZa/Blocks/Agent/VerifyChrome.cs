/*
 * Fails the agent check when the installed Chrome version is 38.0 or newer. It reads an executable
 * path from a fixed COM class registration in the 32-bit classes root and takes the version from
 * the name of that path's parent folder.
 */
using System;
using System.IO;
using Microsoft.Win32;
using RaltaZa.Logging;
using RaltaZa.Runners;
using ValraLor.Infrastructure.Common.FileSystem;

namespace RaltaZa.Blocks.Agent
{
    class VerifyChrome : IVerifyChrome
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IRegistrySystem m_RegistrySystem;

        public VerifyChrome(IRaltaZaLogger logger, IRegistrySystem registrySystem)
        {
            m_Logger = logger;
            m_RegistrySystem = registrySystem;
        }

        public void Verify()
        {
            var chromeExe = m_RegistrySystem.ReadValue(@"CLSID\{5C65F4B0-3651-4514-B207-D10CB699B14B}\LocalServer32", "ServerExecutable",RegistryHive.ClassesRoot, RegistryView.Registry32).ToString(); 
            // For a value such as X:\App\37.0.2062.120\tool.exe, the folder name 37.0.2062.120
            // parses to a version below 38.0 and passes. A folder name that is not a version, or
            // is empty, makes Version.Parse throw.
            var versionDirectory = Path.GetDirectoryName(chromeExe);
            var version = Path.GetFileName(versionDirectory) ?? "";
            var versionObject = Version.Parse(version);
            if (versionObject>=new Version(38,0))
            {
                m_Logger.ErrorFormat("Actual chrome verion '{0}' is bigger than 38.0.0.0",versionObject );
                throw new RaltaZaFailedException("Chrome version must be smaller than 38.0.0.0");
            }
        }
    }
}
