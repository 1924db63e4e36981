/*
 * Finds a virtual machine's full path by running a bundled PowerShell script against the server
 * and taking the last line of its output. The script is extracted from the assembly's resources
 * into the VmScripts folder by a private copy of the steps DeployFile uses. Each argument is
 * quoted and appended as a named parameter.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Reflection;
using ValraLor.Infrastructure.Common.Helpers;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Helpers.Vm
{
    public class VmNameRetrieverBlock : IVmNameRetrieverBlock
    {
        private readonly IFileSystem m_FileSystem;

        private readonly IRaltaZaLogger m_Logger;

        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;

        public VmNameRetrieverBlock(IProcessRunnerHelper processRunnerHelper, IFileSystem fileSystem, IRaltaZaLogger logger,
            IIpRetriever ipRetriever)
        {
            this.m_ProcessRunnerHelper = processRunnerHelper;
            this.m_FileSystem = fileSystem;
            this.m_Logger = logger;
        }

        public string FullVmPath(string vmname, string vmHostName, string vmUsername, string vmPassword)
        {
            vmname = PowerShellArgument.Quote(vmname);
            vmHostName = PowerShellArgument.Quote(vmHostName);
            vmUsername = PowerShellArgument.Quote(vmUsername);
            vmPassword = PowerShellArgument.Quote(vmPassword);

            var vmNameParam = " -Vmname " + vmname;
            var vmHostParam = " -viServerAddress " + vmHostName;
            var vmUsarnameParam = " -viServerLogin " + vmUsername;
            var vmPasswordParam = " -viServerPasword " + vmPassword;

            var scriptFilePath = DeployScriptFile("VmNamePath.ps1");
            var script =
                scriptFilePath +
                vmNameParam +
                vmHostParam +
                vmUsarnameParam +
                vmPasswordParam;

            var r = m_ProcessRunnerHelper.Run("powershell", script, null, 0, true);
            var processOutput = r.Output;
            // Only the text after the last "\n" is used. If the output ends with a newline, that
            // last element is an empty string.
            var processOutputArray = processOutput.Split(new[] { "\n" }, StringSplitOptions.None);
            string vmPath = processOutputArray[processOutputArray.Length - 1];
            // Removes the space after a closing bracket, e.g. "[ds1] vm/vm.vmx" becomes
            // "[ds1]vm/vm.vmx". Every such occurrence in the line is changed.
            return vmPath.Replace("] ", "]");
        }

        private string DeployScriptFile(string filename)
        {
            // Same resource naming as DeployFile: the namespace, then ".Scripts.", then the file
            // name. A missing resource throws.
            string resourceName = this.GetType().Namespace + ".Scripts." + filename;
            string scriptText = AssemblyHelper.GetStringFromResource(resourceName, Assembly.GetExecutingAssembly());

            if (scriptText == null)
            {
                throw new RaltaZaFailedException("Script file not found: " + filename);
            }

            string executingDirectory = PathHelper.GetExecutingDirectory();
            string vmScriptsPath = Path.Combine(executingDirectory, "VmScripts");

            this.m_FileSystem.Directory.CreateDirectory(vmScriptsPath);

            string scriptFilePath = Path.Combine(vmScriptsPath, filename);
            this.m_FileSystem.File.WriteAllText(scriptFilePath, scriptText);

            return scriptFilePath;
        }
    }
}
