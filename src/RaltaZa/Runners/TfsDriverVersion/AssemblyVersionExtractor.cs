/*
 * Loads the assembly at the given path into the current application domain and returns the version
 * from its assembly name.
 */
using System;
using System.Reflection;

namespace RaltaZa.Runners.TfsDriverVersion
{
    public class AssemblyVersionExtractor : IAssemblyVersionExtractor
    {
        public Version ExtractVersion(string file)
        {
           return Assembly.LoadFrom(file).GetName().Version;
        }
    }
}
