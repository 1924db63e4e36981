// Stand-in for Visual Studio's MSTest.exe: runs the [TestMethod]s of /testcontainer by reflection and writes the .trx of /resultsfile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace MSTest
{
    /// <summary>
    /// MSTest.exe /testcontainer:&lt;dll&gt; /resultsfile:&lt;trx&gt; [/test:&lt;name&gt;]... [/category:&lt;filter&gt;] [/testsettings:&lt;file&gt;]:
    /// a test is a public method marked [TestMethod] of a [TestClass] that is not abstract, without [Ignore]; /test chooses the tests whose
    /// full name (Namespace.Class.Method, an inherited test under the class that inherits it) contains one of the given names;
    /// /category takes "a&amp;b", "a|b" and "!a".
    /// Exit code 0 when every test passed, 1 otherwise.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The /testsettings option is parsed but never read, so a settings file has no effect
        /// here, unlike MSTest.exe, which applies it. Test classes and methods, and the attributes
        /// on them, are matched by the short name of the attribute type only.
        /// </summary>
        public static int Main(string[] args)
        {
            var options = args.Where(a => a.StartsWith("/")).Select(a => a.Substring(1).Split(new[] { ':' }, 2))
                .Select(p => new KeyValuePair<string, string>(p[0].ToLowerInvariant(), p.Length > 1 ? p[1].Trim('"') : ""))
                .ToList();
            Func<string, IList<string>> values = key => options.Where(o => o.Key == key).Select(o => o.Value).ToList();
            var container = values("testcontainer").FirstOrDefault();
            var resultsFile = values("resultsfile").FirstOrDefault();
            if (container == null || resultsFile == null || !File.Exists(container))
            {
                Console.WriteLine("Usage: MSTest.exe /testcontainer:<existing assembly> /resultsfile:<trx path> [/test:<name>] [/category:<filter>]");
                return 1;
            }

            var names = values("test");
            var category = values("category").FirstOrDefault();
            Console.WriteLine("Loading {0}...", container);
            var tests = Assembly.LoadFrom(container).GetTypes()
                .Where(t => Has(t, "TestClassAttribute") && !Has(t, "IgnoreAttribute") && !t.IsAbstract)
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Instance))
                .Where(m => Has(m, "TestMethodAttribute") && !Has(m, "IgnoreAttribute"))
                .Where(m => names.Count == 0 || names.Any(n => FullName(m).Contains(n)))
                .Where(m => string.IsNullOrEmpty(category) || CategoryMatches(category, Categories(m)))
                .ToList();
            if (tests.Count == 0)
            {
                Console.WriteLine("No tests to execute.");
                return 1;
            }

            Console.WriteLine("Starting execution...");
            Console.WriteLine();
            Console.WriteLine("Results               Top Level Tests");
            Console.WriteLine("-------               ---------------");
            var results = tests.Select(TestRunner.Run).ToList();
            foreach (var result in results)
                Console.WriteLine("{0,-21} {1}", result.Outcome, FullName(result.Method));
            var passed = results.Count(r => r.Outcome == "Passed");
            Console.WriteLine("{0}/{1} test(s) Passed, {2} Failed", passed, results.Count, results.Count - passed);
            TrxWriter.Write(resultsFile, container, results);
            Console.WriteLine("Results file:  {0}", resultsFile);
            return passed == results.Count ? 0 : 1;
        }

        public static string FullName(MethodInfo method)
        {
            return method.ReflectedType.FullName + "." + method.Name;
        }

        public static bool Has(MemberInfo member, string attributeName)
        {
            return member.GetCustomAttributes(true).Any(a => a.GetType().Name == attributeName);
        }

        public static IList<string> Categories(MethodInfo method)
        {
            return method.GetCustomAttributes(true).Concat(method.DeclaringType.GetCustomAttributes(true))
                .Where(a => a.GetType().Name == "TestCategoryAttribute")
                .SelectMany(a => (IEnumerable<string>)a.GetType().GetProperty("TestCategories").GetValue(a, null))
                .ToList();
        }

        private static bool CategoryMatches(string filter, IList<string> categories)
        {
            return filter.Split('|').Any(any => any.Split('&').All(term => term.StartsWith("!")
                ? !categories.Contains(term.Substring(1).Trim(), StringComparer.OrdinalIgnoreCase)
                : categories.Contains(term.Trim(), StringComparer.OrdinalIgnoreCase)));
        }
    }
}
