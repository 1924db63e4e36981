/*
 * Turns test class types into fully qualified test names. Public instance methods that carry the
 * test method attribute and lack the ignore attribute are kept, then formatted as namespace, class
 * and method joined by dots. A method whose attributes cannot be read is logged as a warning and
 * skipped, so it does not fail the whole extraction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RaltaZa.Logging;
using ValraLor.Infrastructure.Common.InspectorService.Inspector;

namespace RaltaZa.Blocks.Tests
{
    public class TestMethodExtractor : ITestMethodExtractor
    {
        private readonly IRaltaZaLogger m_RaltaZaLogger;

        public TestMethodExtractor(IRaltaZaLogger raltaZaLogger)
        {
            m_RaltaZaLogger = raltaZaLogger;
        }


        public string[] ExtractTestMethodsFromTestClass(IEnumerable<Type> testClassTypes)
        {
            // GetMethods with these flags includes inherited public instance methods, so a derived
            // class also yields its base class's tests.
            return testClassTypes.SelectMany(t => t.GetMethods(BindingFlags.Instance | BindingFlags.Public))
                                 .Where(ShouldRemain)
                                 .Select(FormatTestName)
                                 .ToArray();
        }

        private bool ShouldRemain(MethodInfo methodInfo)
        {
            try
            {
                return methodInfo.HasAttribute<TestMethodAttribute>() && !methodInfo.HasAttribute<IgnoreAttribute>();
            }
            catch (Exception ex)
            {
                m_RaltaZaLogger.Warn("Could not retrieve methodInfo of method {0}.{1} due to the following error {2}",
                                     methodInfo.DeclaringType, methodInfo.Name, ex);
                return false;
            }

        }

        private static string FormatTestName(MethodInfo testMethodInfo)
        {
            // ReflectedType is the class the method was reached through, not the class that
            // declares it. For example, test Foo declared in base B and reached via class D in
            // namespace N becomes N.D.Foo.
            return testMethodInfo.ReflectedType.Namespace + "." + testMethodInfo.ReflectedType.Name + "." + testMethodInfo.Name;
        }
    }
}
