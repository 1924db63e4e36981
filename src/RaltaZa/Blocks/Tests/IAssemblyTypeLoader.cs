/*
 * GetAssemblyTypes returns the Type array for one assembly file.
 */
using System;

namespace RaltaZa.Blocks.Tests
{
    public interface IAssemblyTypeLoader
    {
        Type[] GetAssemblyTypes(string assemblyFile);
    }
}
