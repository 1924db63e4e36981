/*
 * Works out, once at construction, the paths used to pack and publish a package: the working
 * directory, the zip file inside it, and the zip's destination under the pitcher root's dev
 * folder. It also copies the ignore-checkout flag from the arguments. Double quotes around each
 * incoming piece are trimmed, so quoted command-line values combine into plain paths.
 */
using RaltaZa.Blocks.Pitcher;
using RaltaZa.Runners.AlveZo;
using System.IO;

namespace RaltaZa.Blocks.AlveZo
{
    public class AlveZoSettings : IAlveZoSettings
    {
        private readonly string m_SourceFileName;
        private readonly string m_PitcherDestinationPath;
        private readonly string m_WorkingDirectory;
        private readonly bool m_IgnoreCheckout;

        public AlveZoSettings(IAlveZoArgs alveZoArgs, IPitcherInitBlock pitcherInitBlock)
        {
            // The working directory is computed first because the source file name is built from
            // it on the next line.
            m_WorkingDirectory = GetWorkingDirectory(alveZoArgs.PackagePath);
            m_SourceFileName = GetSourceFileName(m_WorkingDirectory, alveZoArgs.PackageName);
            m_PitcherDestinationPath = GeneratePitcherDestinationPath(pitcherInitBlock.PitcherRootFolder, alveZoArgs.PitcherRelativePath, alveZoArgs.PackageName);
            m_IgnoreCheckout = alveZoArgs.IgnoreCheckout;
        }

        public string WorkingDirectory
        {
            get { return m_WorkingDirectory; }
        }

        public string SourceFileName
        {
            get { return m_SourceFileName; }
        }

        public string PitcherDestinationPath
        {
            get { return m_PitcherDestinationPath; }
        }

        public bool IgnoreCheckout
        {
            get { return m_IgnoreCheckout; }
        }

        private static string GetSourceFileName(string workingDirectory, string packageName)
        {
            return Path.Combine(workingDirectory, GetPackageZipFile(packageName));
        }

        private static string GetWorkingDirectory(string packagePath)
        {
            // Trim('"') strips only double quotes from both ends; spaces are kept.
            return packagePath.Trim('"');
        }

        private static string GeneratePitcherDestinationPath(string pitcherRootFolder, string pitcherRelativePath, string packageName)
        {
            // Example: root c:\pitcher, relative path "tools" (quoted) and package MyPkg give
            // c:\pitcher\dev\tools\MyPkg.zip.
            return Path.Combine(pitcherRootFolder, "dev", pitcherRelativePath.Trim('"'), GetPackageZipFile(packageName));
        }

        private static string GetPackageZipFile(string packageName)
        {
            // ChangeExtension replaces only the last extension, so "Tool.exe" becomes "Tool.zip"
            // and "A.B.C" becomes "A.B.zip"; a name with no extension gets ".zip" appended.
            return Path.ChangeExtension(packageName.Trim('"'), ".zip");
        }
    }
}
