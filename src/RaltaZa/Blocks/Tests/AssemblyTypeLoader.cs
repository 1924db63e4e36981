/*
 * Loads the assembly at the given file path and returns every type it defines.
 */
using System;
using System.Reflection;

namespace RaltaZa.Blocks.Tests
{
    public class AssemblyTypeLoader : IAssemblyTypeLoader
    {
        public Type[] GetAssemblyTypes(string assemblyFile)
        {
            Assembly asm = Assembly.LoadFrom(assemblyFile);
            return asm.GetTypes();
        }
    }
}
