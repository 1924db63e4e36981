/*
 * Loads a test assembly and reports, for each requested test name, whether a matching non-ignored
 * test method exists and which test categories it carries. Methods are indexed by a lowercased
 * ClassName.MethodName key, so lookups ignore case and namespaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RaltaZa.Blocks;
using Castle.Core.Internal;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ValraLor.Infrastructure.Common;
using ValraLor.Infrastructure.Common.Helpers;

namespace RaltaZa.Helpers
{
    public class TestClassAttributesRetriever
    {
        public IList<ITestMethodCategoryResult> GetTestClassAttributes(string assemblyPath, string[] extendedTestNames)
        {     
            var methodInfos = Assembly.LoadFrom(assemblyPath).GetTypes()
                       .Where(t => t.HasAttribute<TestClassAttribute>() && !t.HasAttribute<IgnoreAttribute>())
                       .SelectMany(t => t.GetMethods().Where(m => m.HasAttribute<TestMethodAttribute>() && !m.HasAttribute<IgnoreAttribute>()))
                       .Distinct(m => CreateKey(m))
                       .ToDictionary(CreateKey, m => m);

            return extendedTestNames.Select(testClass => CreateResult(methodInfos, testClass)).ToList();
        }

        private static string CreateKey(MethodInfo m)
        {
            // Example: method Run on class LoginTests gives "logintests.run". The namespace is not
            // part of the key.
            return String.Format("{0}.{1}", m.DeclaringType.Name, m.Name).ToLower();
        }

        private static ITestMethodCategoryResult CreateResult(Dictionary<string, MethodInfo> methodInfos, string testClass)
        {
            var key = testClass.ToLower();
            
            // The requested name is lowercased to match the keys. An unknown name still yields a
            // result, with an empty category array and false as the last argument.
            return methodInfos.ContainsKey(key) ? 
                new TestMethodCategoryResult(testClass, methodInfos[key].GetAttributes<TestCategoryAttribute>().SelectMany(a => a.TestCategories).ToArray(), true) 
                : new TestMethodCategoryResult(testClass, Empty.Array<String>(), false);
        }
    }
}
