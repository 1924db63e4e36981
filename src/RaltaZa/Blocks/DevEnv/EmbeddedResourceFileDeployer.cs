/*
 * Writes a text resource embedded in the executing assembly to a file. The resource name is first
 * prefixed with the namespace of the instance's runtime type, and a missing resource throws.
 * Automatic directory creation is off, so the target folder must already exist.
 */
using System;
using System.Reflection;
using ValraLor.Infrastructure.Common.FileSystem;
using ValraLor.Infrastructure.Common.Helpers;

namespace RaltaZa.Blocks.DevEnv
{
    public class EmbeddedResourceFileDeployer : IEmbeddedResourceFileDeployer
    {
        private readonly IFileSystem m_FileSystem;

        public EmbeddedResourceFileDeployer(IFileSystem fileSystem)
        {
            m_FileSystem = fileSystem;
        }

        public void DeployEmbeddedFile(string resourceName, string targetFilename)
        {
            resourceName = this.GetType().Namespace + "." + resourceName;
            string content = AssemblyHelper.GetStringFromResource(resourceName, Assembly.GetExecutingAssembly());
            if (content == null) throw new Exception("Reosurce not found: " + resourceName);

            m_FileSystem.WriteAllText(targetFilename, content, autoCreateDirectory: false);
        }
    }
}
