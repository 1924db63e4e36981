/*
 * Extracts a script embedded as a resource in the running assembly and writes it to a VmScripts
 * folder beside the executable, returning the written path. Each call overwrites any earlier copy
 * of the same file.
 */
using System.IO;
using System.IO.Abstractions;
using System.Reflection;
using ValraLor.Infrastructure.Common.Helpers;
using RaltaZa.Runners;

namespace RaltaZa.Helpers.Vm
{
    public class DeployFile : IDeployFile
    {
        private readonly IFileSystem m_FileSystem;

        public DeployFile(IFileSystem fileSystem)
        {
            this.m_FileSystem = fileSystem;
        }

        public string DeployScriptFile(string filename)
        {
            // Example: for CloneStartVM.ps1 the resource name is
            // RaltaZa.Helpers.Vm.Scripts.CloneStartVM.ps1, built from the runtime type's
            // namespace.
            string resourceName = this.GetType().Namespace + ".Scripts." + filename;
            string scriptText = AssemblyHelper.GetStringFromResource(resourceName, Assembly.GetExecutingAssembly());

            if (scriptText == null)
            {
                throw new RaltaZaFailedException("Script file not found: " + filename);
            }

            string executingDirectory = PathHelper.GetExecutingDirectory();
            string vmScriptsPath = Path.Combine(executingDirectory, "VmScripts");

            // CreateDirectory does nothing when the folder already exists.
            this.m_FileSystem.Directory.CreateDirectory(vmScriptsPath);

            string scriptFilePath = Path.Combine(vmScriptsPath, filename);
            this.m_FileSystem.File.WriteAllText(scriptFilePath, scriptText);

            return scriptFilePath;
        }
    }
}
