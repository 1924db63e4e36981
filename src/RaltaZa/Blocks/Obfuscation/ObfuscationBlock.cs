using System;

namespace RaltaZa.Blocks.Obfuscation
{
    /// <summary>
    /// Obfuscates the binaries with Dotfuscator: its project lists the assemblies, the map of the run is checked against the
    /// verified map, and the obfuscated assemblies replace the originals.
    /// </summary>
    public class ObfuscationBlock : IObfuscationBlock
    {
        private readonly IDotfuscatorConfigurationFileNamesGenerator m_FileNamesGenerator;
        private readonly ICreateDotfuscatorConfig m_CreateDotfuscatorConfig;
        private readonly IObfuscationWrapper m_ObfuscationWrapper;
        private readonly ICompareDotfuscatorMapFiles m_CompareDotfuscatorMapFiles;
        private readonly ICopyObfuscatedFiles m_CopyObfuscatedFiles;

        public ObfuscationBlock(IDotfuscatorConfigurationFileNamesGenerator fileNamesGenerator, ICreateDotfuscatorConfig createDotfuscatorConfig,
                                IObfuscationWrapper obfuscationWrapper, ICompareDotfuscatorMapFiles compareDotfuscatorMapFiles, ICopyObfuscatedFiles copyObfuscatedFiles)
        {
            m_FileNamesGenerator = fileNamesGenerator;
            m_CreateDotfuscatorConfig = createDotfuscatorConfig;
            m_ObfuscationWrapper = obfuscationWrapper;
            m_CompareDotfuscatorMapFiles = compareDotfuscatorMapFiles;
            m_CopyObfuscatedFiles = copyObfuscatedFiles;
        }

        public void Obfuscate(Version version)
        {
            var configuration = m_FileNamesGenerator.GenerateConfiguration();
            // The output paths are computed from the project before Dotfuscator runs; only the
            // copy step uses them.
            var obfuscatedFiles = m_CreateDotfuscatorConfig.Execute(configuration.ConfigurationFilePath, configuration.BinariesRoot);
            m_ObfuscationWrapper.Obfuscate(configuration.MapFilePath, configuration.ConfigurationFilePath, configuration.SolutionRoot, configuration.BinariesRoot);
            m_CompareDotfuscatorMapFiles.Execute(configuration.MapFilePath, configuration.VerifiedFilePath);
            // DestinationPath is an array, and every output file is copied into each destination,
            // overwriting files of the same name.
            m_CopyObfuscatedFiles.Execute(configuration.DestinationPath, obfuscatedFiles);
        }
    }
}
