using System;
using System.Linq;
using System.Xml.Linq;
using RaltaZa.Logging;
using RaltaZa.Runners;
using ValraLor.Infrastructure.Common.FileSystem;
using Environment = System.Environment;

namespace RaltaZa.Blocks.DevEnv
{
    public class ReSharperNuGetUpdaterBlock : IReSharperNuGetUpdaterBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IFileSystem m_FileSystem;

        public ReSharperNuGetUpdaterBlock(IRaltaZaLogger logger, IFileSystem fileSystem)
        {
            m_Logger = logger;
            m_FileSystem = fileSystem;
        }

        public void Update(string packageId, string packageVersion, string packageSourceFolder)
        {
            // Both existence checks run before anything is written, so a failure leaves
            // packages.config and the package folder untouched.
            if (!m_FileSystem.DirectoryExists(packageSourceFolder))
            {
                m_Logger.ErrorFormat("Package source directory not found: " + packageSourceFolder);
                throw new RaltaZaFailedException("Package source directory not found");
            }

            m_Logger.Info("Deploying package {0} ({1}) ...", packageId, packageVersion);
            m_Logger.Info("Source Folder: " + packageSourceFolder);

            string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string packagesFile = System.IO.Path.Combine(appDataFolder, "JetBrains", "ReSharper", "vAny", "packages.config");

            if (!m_FileSystem.FileExists(packagesFile))
            {
                m_Logger.ErrorFormat("ReSharper is not installed.\nYou can skip this error by running the batch with the /SkipR argument\nFile not found: {0}", packagesFile);
                throw new RaltaZaFailedException("ReSharper is not installed");
            }
            
            // Ids are matched case-insensitively. If an entry exists with the same version, the
            // file is not rewritten.
            XElement packageElement = FindPackageById(packagesFile, packageId);
            if (packageElement == null)
                AddPackage(packagesFile, packageId, packageVersion);
            else if ((string)packageElement.Attribute("version") != packageVersion)
            {
                packageElement.SetAttributeValue("version", packageVersion);
                // Document is the XDocument that FindPackageById loaded, so saving it rewrites the
                // whole file with the changed attribute.
                packageElement.Document.Save(packagesFile);
            }
            
            DeployPackage(packageId, packageVersion, packageSourceFolder);
        }

        private void DeployPackage(string packageId, string packageVersion, string packageSourceFolder)
        {
            string localAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string reSharperPackagesFolder = System.IO.Path.Combine(localAppDataFolder, "JetBrains", "ReSharper", "vAny", "packages");
            // With the values PrepareDevEnvBlock passes, the folder is
            // QualiReshSettingsDiscover.1.0.4.
            string destinationFolder = System.IO.Path.Combine(reSharperPackagesFolder, packageId + "." + packageVersion);

            if (m_FileSystem.DirectoryExists(destinationFolder))
            {
                try
                {m_FileSystem.DeleteDirectory(destinationFolder, false, true);}
                catch (UnauthorizedAccessException)
                {
                    m_Logger.ErrorFormat("Please close Visual Studio");
                    throw new RaltaZaFailedException("Delete Folder Failed");
                }
            }
                
            m_FileSystem.CopyDirectory(packageSourceFolder, destinationFolder, true, true);
        }

        private static XDocument Load(string packagesFile)
        {
            XDocument doc = XDocument.Load(packagesFile);
            // The root name is compared by local name, ignoring case, so Packages is also
            // accepted.
            if (doc.Root.Name.LocalName.ToLower() != "packages")
                throw new Exception(string.Format("Invalid packages file ({0}) could not find root element 'packages'.", packagesFile));

            return doc;
        }

        // Finds a single package element with the specified id
        private static XElement FindPackageById(string packagesFile, string packageId)
        {
            XDocument doc = Load(packagesFile);
            // Every child element needs an id attribute, or Value throws NullReferenceException.
            // Single throws if two entries share the id when case is ignored.
            var packages = doc.Root.Elements().Where(e => e.Attribute("id").Value.ToLower() == packageId.ToLower());
            if (packages.Any())
                return packages.Single();

            return null;
        }

        private static void AddPackage(string packagesFile, string packageId, string version)
        {
            XDocument doc = Load(packagesFile);

            // The new element is appended after any existing entries, and the file is saved at
            // once.
            var element = new XElement("package");
            element.SetAttributeValue("id", packageId);
            element.SetAttributeValue("version", version);

            doc.Root.Add(element);
            doc.Save(packagesFile);
        }
    }
}
