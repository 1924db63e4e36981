/*
 * Resolves class names to test names. It loads every listed assembly from the binaries root and
 * finds the types whose simple or full name matches each requested class, ignoring case. It then
 * adds the types derived from those matches and asks the injected extractor for their tests.
 * Results are concatenated in request order. A class that matches no type, or whose types yield no
 * tests, stops the whole call with RaltaZaFailedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RaltaZa.Logging;
using RaltaZa.Runners;
using ValraLor.Infrastructure.Common.Helpers;

namespace RaltaZa.Blocks.Tests
{
    public class TestsByClassMethodsRetriever : ITestsByClassMethodsRetriever
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly ITestMethodExtractor m_TestMethodExtractor;

        public TestsByClassMethodsRetriever(IRaltaZaLogger logger, ITestMethodExtractor testMethodExtractor)
        {
            m_Logger = logger;
            m_TestMethodExtractor = testMethodExtractor;
        }

        public string[] RetrieveTestMethods(IEnumerable<string> testAssemblies, string binariesRoot, string[] testClasses)
        {
            m_Logger.Info("Retrieving test methods for the following class(es): " + string.Join(", ", testClasses));

            // All types are collected once, up front, so every class lookup searches the same
            // list.
            var allTypes = testAssemblies.SelectMany(a => Assembly.LoadFrom(Path.Combine(binariesRoot, a)).GetTypes()).ToList();

            var testMethods = new List<string>();
            foreach (var testClassName in testClasses)
            {
                // search for the test class name in current binaries root assembly
                Func<Type, bool> typeNamePredicate = t => t.Name.Equals(testClassName, StringComparison.InvariantCultureIgnoreCase) || t.FullName.Equals(testClassName, StringComparison.InvariantCultureIgnoreCase);
                
                // The derived-type search that follows is materialized with ToArray before
                // AddRange changes the list it filters against. IsAssignableFrom also covers
                // indirect inheritance: if Base matches, both Mid : Base and Leaf : Mid are added.
                var testClassTypes = allTypes.Where(typeNamePredicate).ToList();

                // search for types that are derived from the current test class
                testClassTypes.AddRange(allTypes
                    .Where(t => testClassTypes.Any(c => c != t && c.IsAssignableFrom(t))).ToArray());


                if (!testClassTypes.Any())
                {
                    m_Logger.ErrorFormat("Could not find a test class with name: " + testClassName);
                    throw new RaltaZaFailedException(string.Format("Test class {0} not found.", testClassName));
                }

                // The extractor drops ignored methods, so a class whose tests are all ignored
                // fails the check below.
                var testsForClass = m_TestMethodExtractor.ExtractTestMethodsFromTestClass(testClassTypes);

                
                if (!testsForClass.Any())
                {
                    m_Logger.ErrorFormat("Could not find any test methods under the following test class(es): " + string.Join(", ", testClassTypes.Select(t => t.FullName)));                    
                    throw new RaltaZaFailedException(string.Format("Test methods not found in class {0}.", testClassName));
                }

                testMethods.AddRange(testsForClass);
            }
            // Duplicate names across classes are not removed.
            return testMethods.ToArray();
        }
    }
}
