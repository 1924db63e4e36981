using System;
using System.IO;
using Microsoft.Win32;
using RaltaZa.Runners;
using RaltaZa.Runners.PrepareDevEnv;
using ValraLor.Infrastructure.Common.FileSystem;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class PrepareDevEnvRunnerTests : IDisposable
    {
        private static readonly string ExeFolder = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// The stubs folder is five levels above the test binaries.
        /// </summary>
        private static readonly string Stubs = Path.GetFullPath(Path.Combine(ExeFolder, "../../../../../stubs"));
        private readonly TempFolder m_Folder = new TempFolder();
        private readonly string m_Path = Environment.GetEnvironmentVariable("PATH");
        /// <summary>
        /// The constructor changes CurrentDirectory, so the earlier value is kept for Dispose to
        /// restore.
        /// </summary>
        private readonly string m_PreviousDirectory = Environment.CurrentDirectory;

        public PrepareDevEnvRunnerTests()
        {
            // Mono's registry (HKLM, HKCR) lives in this folder; its API lower-cases the keys it creates, Visual Studio's keep their case
            var registry = StandIns.MonoRegistry();
            Directory.CreateDirectory(Path.Combine(registry, "ClassesRoot/VisualStudio.DTE.14.0"));
            // A generators key left over from an earlier run is removed, so the CodeBase assertion
            // can only pass if this run wrote the key.
            if (Directory.Exists(Path.Combine(registry, "LocalMachine/software/microsoft/visualstudio/14.0/generators")))
                Directory.Delete(Path.Combine(registry, "LocalMachine/software/microsoft/visualstudio/14.0/generators"), true);
            // The value goes into the 32-bit view, and it points at vs14 inside the temporary
            // folder, where the next line links devenv.exe.
            new RegistrySystem().WriteValue(@"SOFTWARE\Microsoft\VisualStudio\14.0", "InstallDir", Path.Combine(m_Folder.Path, "vs14"), RegistryHive.LocalMachine, RegistryView.Registry32);
            m_Folder.Link("vs14/devenv.exe", Path.Combine(Stubs, "devenv/devenv.exe"));
            Environment.CurrentDirectory = m_Folder.Path;
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Stubs, "RegEdit") + Path.PathSeparator + Path.Combine(Stubs, "regasm") + Path.PathSeparator + m_Path);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(m_Folder.Path, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(m_Folder.Path, "data"));
            m_Folder.Write("config/JetBrains/ReSharper/vAny/packages.config", "<packages/>");
            // Deleting the marker before the run means the language generator registration is not
            // skipped as already done.
            File.Delete(Path.Combine(ExeFolder, "LangGeneratorInstallVersion.txt"));
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = m_PreviousDirectory;
            Environment.SetEnvironmentVariable("PATH", m_Path);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            File.Delete(Path.Combine(ExeFolder, "LangGeneratorInstallVersion.txt"));
            m_Folder.Dispose();
        }

        [Fact]
        public void PrepareDevEnv_RegistersTheLanguageGeneratorAndDeploysTheReSharperPackage()
        {
            RunManager.GetRunner(new PrepareDevEnvArgs(), typeof(PrepareDevEnvRunner)).Execute();

            var generator = @"SOFTWARE\Microsoft\VisualStudio\14.0\Generators\{FAE04EC1-301F-11D3-BF4B-00C04F79EFBC}\LangCodeGenerator";
            // CodeBase must name LangCodeGenerator.dll in the LangCodeGenerator folder beside the
            // test binaries.
            Assert.Equal(Path.Combine(ExeFolder, "LangCodeGenerator/LangCodeGenerator.dll"), new RegistrySystem().ReadValue(generator, "CodeBase", RegistryHive.LocalMachine, RegistryView.Registry32));
            // The devenv stub writes its arguments to setup.log in its own folder, so "/setup"
            // there shows devenv was run with that switch.
            Assert.Contains("/setup", File.ReadAllText(Path.Combine(m_Folder.Path, "vs14/setup.log")));
            // After a successful run the marker holds "1".
            Assert.Equal("1", File.ReadAllText(Path.Combine(ExeFolder, "LangGeneratorInstallVersion.txt")));
            // The package must be listed at 1.0.4 in packages.config, and its nuspec must be
            // unpacked under the data folder.
            Assert.Contains("id=\"QualiReshSettingsDiscover\" version=\"1.0.4\"", File.ReadAllText(Path.Combine(m_Folder.Path, "config/JetBrains/ReSharper/vAny/packages.config")));
            Assert.True(File.Exists(Path.Combine(m_Folder.Path, "data/JetBrains/ReSharper/vAny/packages/QualiReshSettingsDiscover.1.0.4/QualiReshSettingsDiscover.nuspec")));
        }

        [Fact]
        public void PrepareDevEnv_PackageListedAtAnOlderVersion_ListsTheDeployedVersion()
        {
            // packages.config starts with the package at 1.0.3, and SkipLang leaves only the
            // package step to run. The entry must then read 1.0.4.
            var packages = m_Folder.Write("config/JetBrains/ReSharper/vAny/packages.config", "<packages><package id=\"QualiReshSettingsDiscover\" version=\"1.0.3\" /></packages>");

            RunManager.GetRunner(new PrepareDevEnvArgs { SkipLang = true }, typeof(PrepareDevEnvRunner)).Execute();

            Assert.Contains("id=\"QualiReshSettingsDiscover\" version=\"1.0.4\"", File.ReadAllText(packages));
        }

        [Fact]
        public void PrepareDevEnv_SetupOfOneVisualStudioFails_FailsAndRunsTheSetupAgainNextTime()
        {
            new RegistrySystem().WriteValue(@"SOFTWARE\Microsoft\VisualStudio\15.0", "InstallDir", Path.Combine(m_Folder.Path, "vs15"), RegistryHive.LocalMachine, RegistryView.Registry32);
            // /bin/false always exits with a nonzero code, so devenv /setup fails for this second
            // Visual Studio.
            m_Folder.Link("vs15/devenv.exe", "/bin/false");
            try
            {
                var runner = RunManager.GetRunner(new PrepareDevEnvArgs { SkipR = true }, typeof(PrepareDevEnvRunner));

                // The first run fails with "Error Running devenv /setup". A second Execute fails
                // again, so the failed setup is tried again rather than remembered as done. The
                // marker is never written.
                Assert.Equal("Error Running devenv /setup", Assert.Throws<RaltaZaFailedException>(() => runner.Execute()).FailureReason);
                Assert.Throws<RaltaZaFailedException>(() => runner.Execute());
                Assert.False(File.Exists(Path.Combine(ExeFolder, "LangGeneratorInstallVersion.txt")));
            }
            finally
            {
                // Removes the 15.0 key so later tests see only 14.0. The false argument keeps the
                // call from throwing if the key is absent.
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\VisualStudio\15.0", false);
            }
        }
    }
}
