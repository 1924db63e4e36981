/*
 * Loads an assembly from a file path and keeps the types marked [TestClass] that have at least one
 * public [TestMethod] not also marked [Ignore]. The caller's filter then decides which of those
 * remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Castle.Core.Internal;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RaltaZa.Blocks.Tests;

namespace RaltaZa.Runners.BuildPerClassCopier
{
    public class AssemblyTestClassesRetriever : IAssemblyTestClassesRetriever
    {
        public List<Type> RetrieveTestClasses(string assemblyFile, ITestClassFilter testClassFilterByTestegatorType)
        {
            // GetMethods returns public methods, inherited ones included, so a class whose only
            // tests come from a base class still counts.
            return Assembly.LoadFrom(assemblyFile)
                .GetTypes()
                .Where(t => t.HasAttribute<TestClassAttribute>())
                .Where(t => t.GetMethods().Any(m => m.HasAttribute<TestMethodAttribute>() && !m.HasAttribute<IgnoreAttribute>()))
                .Where(testClassFilterByTestegatorType.ShouldIncludeTestClass)
                .ToList();
        }
    }
}
