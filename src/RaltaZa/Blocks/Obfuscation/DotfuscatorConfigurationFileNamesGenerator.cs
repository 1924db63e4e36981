using System.IO;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Obfuscation
{
    /// <summary>
    /// The Dotfuscator files of a build: the project and the verified map under Build/Obfuscation, the run's output
    /// (obfuscated assemblies and Map.xml) under BinariesRoot/Obfuscated; the obfuscated assemblies go back to BinariesRoot.
    /// </summary>
    public class DotfuscatorConfigurationFileNamesGenerator : IDotfuscatorConfigurationFileNamesGenerator
    {
        private readonly IBuildInfo m_BuildInfo;

        public DotfuscatorConfigurationFileNamesGenerator(IBuildInfo buildInfo)
        {
            m_BuildInfo = buildInfo;
        }

        /// <summary>
        /// Every path is derived from the build info's SolutionRoot and BinariesRoot on each call.
        /// </summary>
        public IObfuscationConfiguration GenerateConfiguration()
        {
            var obfuscationFolder = Path.Combine(m_BuildInfo.SolutionRoot, "Build", "Obfuscation");
            var outputFolder = Path.Combine(m_BuildInfo.BinariesRoot, "Obfuscated");
            return new ObfuscationConfiguration
            {
                ConfigurationFilePath = Path.Combine(obfuscationFolder, "Dotfuscator.xml"),
                VerifiedFilePath = Path.Combine(obfuscationFolder, "VerifiedMap.xml"),
                MapFilePath = Path.Combine(outputFolder, "Map.xml"),
                FilePaths = new[] { outputFolder },
                DestinationPath = new[] { m_BuildInfo.BinariesRoot },
                BinariesRoot = m_BuildInfo.BinariesRoot,
                SolutionRoot = m_BuildInfo.SolutionRoot
            };
        }
    }
}
