/*
 * Hooks the current AppDomain's assembly resolution so that a failed load can be met from one
 * known file path. ResolveAssembly adds a handler that loads that file when its assembly name
 * matches the request; errors are logged and resolution falls through with null.
 */
using System;
using System.Reflection;
using RaltaZa.Logging;
using SystemInterface.IO;

namespace RaltaZa.Helpers
{
    public class AssemblyResolver : IAssemblyResolver
    {
        private readonly IFile m_File;
        private readonly IRaltaZaLogger m_Logger;

        public AssemblyResolver(IFile file, IRaltaZaLogger logger)
        {
            m_File = file;
            m_Logger = logger;
        }

        public void ResolveAssembly(string assemblyPath)
        {
            AppDomain.CurrentDomain.AssemblyResolve += (a, e) =>
                {
                    try
                    {
                        // Only the simple name is compared, ignoring case, so a file holding MyLib
                        // 2.0 would answer a request for MyLib 1.0.
                        if (m_File.Exists(assemblyPath) && string.Equals(AssemblyName.GetAssemblyName(assemblyPath).Name, new AssemblyName(e.Name).Name, StringComparison.OrdinalIgnoreCase))
                        {
                            return Assembly.LoadFile(assemblyPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        m_Logger.ErrorFormat("AssemblyResolver failed to load assembly '{0}' with the following exception '{1}'", assemblyPath, ex);
                    }
                    return null;
                };
        }
    }
}
