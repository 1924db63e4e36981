using System;
using System.IO;
using System.Reflection;
using ValraLor.Infrastructure.Common.FileSystem;

namespace RaltaZa.Blocks.DevEnv
{
    public class PrepareDevEnvBlock : IPrepareDevEnvBlock
    {
        private readonly EmbeddedResourceFileDeployer m_EmbeddedResourceFileDeployer;
        private readonly ILangGeneratorInstallBlock m_LangGeneratorInstallBlock;
        private readonly IProgramFilesDirectoryRetriever m_ProgramFilesDirectoryRetriever;
        private readonly IReSharperNuGetUpdaterBlock m_ReSharperNuGetUpdaterBlock;

        public PrepareDevEnvBlock(IFileSystem fileSystem, IReSharperNuGetUpdaterBlock reSharperNuGetUpdaterBlock, ILangGeneratorInstallBlock langGeneratorInstallBlock, IProgramFilesDirectoryRetriever programFilesDirectoryRetriever)
        {
            // The deployer is built here from the injected file system instead of being injected
            // itself.
            m_EmbeddedResourceFileDeployer = new EmbeddedResourceFileDeployer(fileSystem);
            m_ReSharperNuGetUpdaterBlock = reSharperNuGetUpdaterBlock;
            m_LangGeneratorInstallBlock = langGeneratorInstallBlock;
            m_ProgramFilesDirectoryRetriever = programFilesDirectoryRetriever;
        }

        public void Prepare(bool skipReSharper, bool skipLang)
        {
            if (!skipLang)
                m_LangGeneratorInstallBlock.Install();

            if (!skipReSharper)
            {
                m_ReSharperNuGetUpdaterBlock.Update("QualiReshSettingsDiscover", "1.0.4",
                    Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty, "ReSharperSettingsAutodiscoveryDeploy"));
            }

            // A Machine-target variable is written to the machine registry, which needs
            // administrator rights. If VS120COMNTOOLS is undefined, ExpandEnvironmentVariables
            // leaves the text %VS120COMNTOOLS% unchanged and that literal is stored.
            Environment.SetEnvironmentVariable("VSCOMNTOOLS_Quali", Environment.ExpandEnvironmentVariables("%VS120COMNTOOLS%"), EnvironmentVariableTarget.Machine);
        }
    }
}
