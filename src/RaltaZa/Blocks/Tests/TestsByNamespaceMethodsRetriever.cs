/*
 * Resolves namespaces to fully qualified test names by reflection. It loads each listed assembly
 * from the binaries root, takes the concrete types in each namespace or any namespace nested under
 * it, and keeps their public instance methods marked with the test method attribute. Names are
 * built as namespace.class.method in request order. A namespace with no concrete types, or whose
 * types have no test methods, throws RaltaZaFailedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RaltaZa.Logging;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RaltaZa.Runners;
using ValraLor.Infrastructure.Common.InspectorService.Inspector;

namespace RaltaZa.Blocks.Tests
{
    public class TestsByNamespaceMethodsRetriever : ITestsByNamespaceMethodsRetriever
    {
        private readonly IRaltaZaLogger m_Logger;


        public TestsByNamespaceMethodsRetriever(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }

        public string[] RetrieveTestMethods(IEnumerable<string> testAssemblies, string binariesRoot, string[] testNamespaces)
        {
            m_Logger.Info("Retrieving test methods for the following namespace(s): " + string.Join(", ", testNamespaces));

            var allTypes = testAssemblies.SelectMany(a => Assembly.LoadFrom(Path.Combine(binariesRoot, a)).GetTypes()).ToList();

            var testMethods = new List<string>();
            foreach (var testNamespace in testNamespaces)
            {
                // Appending a dot keeps lookalike prefixes out: for "A.B", types in "A.B" and
                // "A.B.C" match, but types in "A.BC" do not. Types with no namespace are skipped.
                // Abstract types are dropped, though their inherited tests still appear under any
                // matching concrete derived type.
                var testClassTypes = allTypes.Where(t => 
                        !t.IsAbstract && t.Namespace != null && (t.Namespace == testNamespace || t.Namespace.StartsWith(testNamespace + "."))).ToList();

                if (!testClassTypes.Any())
                {
                    m_Logger.ErrorFormat("Could not find test classes in namespace: " + testNamespace);
                    throw new RaltaZaFailedException("Test classes not found.");
                }

                // Unlike TestMethodExtractor, this filter keeps methods marked with the ignore
                // attribute and does not catch attribute read errors.
                var methods = testClassTypes.SelectMany(t => t.GetMethods(BindingFlags.Instance | BindingFlags.Public))
                                            .Where(m => m.HasAttribute<TestMethodAttribute>()).ToArray();


                if (methods.Length == 0)
                {
                    m_Logger.ErrorFormat("Could not find any test methods under the following test class(es): " + string.Join(", ", testClassTypes.Select(t => t.FullName)));                    
                    throw new RaltaZaFailedException("Test methods not found.");
                }
                
                m_Logger.Info("Found {0} test method(s) for namespace {1}", methods.Length, testNamespace);
                // ReflectedType names the concrete class, so test Foo inherited from an abstract
                // base and reached through N.Derived becomes N.Derived.Foo.
                testMethods.AddRange(methods.Select(m => m.ReflectedType.Namespace + "." + m.ReflectedType.Name + "." + m.Name));
            }

            return testMethods.ToArray();
        }
    }
}
