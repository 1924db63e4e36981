/*
 * Lists the test class types in an assembly file, narrowed by the ITestClassFilter passed in.
 */
using System;
using System.Collections.Generic;
using RaltaZa.Blocks.Tests;

namespace RaltaZa.Runners.BuildPerClassCopier
{
    public interface IAssemblyTestClassesRetriever
    {
        List<Type> RetrieveTestClasses(string assemblyFile, ITestClassFilter testClassFilterByTestegatorType);
    }
}
