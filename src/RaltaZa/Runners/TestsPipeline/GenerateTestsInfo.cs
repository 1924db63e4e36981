/*
 * Turns reflected test classes into TestInfo records, one per method carrying TestMethodAttribute,
 * appended to a list the caller owns. Class-level attributes supply the ignore flag and the web or
 * integration type; method-level attributes supply the category flags and the ignore flag. Flags
 * are only ever set to true, so an ignore on either the class or the method marks the test
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Castle.Core.Internal;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ValraLor.Infrastructure.Common.Helpers;
using ValraLor.Infrastructure.Common.Testegator;
using RaltaZa.Blocks.TestStatistics;

namespace RaltaZa.Runners.TestsPipeline
{
    public static class GenerateTestsInfo
    {
        public static void Generate(IEnumerable<Type> testClasses, List<TestInfo> testsInfo)
        {
            foreach (var t in testClasses)
            {
                // The class attribute list, minus TestClassAttribute itself, is built once and
                // shared by every method of that class.
                var testClassAttribute = t.GetCustomAttributes().Where(x => x.GetType() != typeof(TestClassAttribute)).ToList();
                var testMethodInfos = t.GetMethods().Where(m => m.HasAttribute<TestMethodAttribute>());
                foreach (var m in testMethodInfos)
                {
                    var testMethodAttribute = m.GetCustomAttributes().Where(x => x.GetType() != typeof(TestMethodAttribute)).ToList();
                    // FullName includes the namespace, unlike the short name used by the loader's
                    // GetTestsNames.
                    testsInfo.Add(GenerateTestInfo(testClassAttribute, testMethodAttribute, m.Name, t.FullName));
                }
            }
        }

        private static TestInfo GenerateTestInfo(List<Attribute> classAttributes, List<Attribute> testAttribute, string testName, string className)
        {
            var testInfo = new TestInfo() { TestClass = className, TestName = testName };

            foreach (var attribute in classAttributes)
            {
                if (attribute is IgnoreAttribute)
                {
                    testInfo.IsIgnored = true;
                }

                // Matching is by simple type name, not type identity, so a same-named attribute
                // from any loaded assembly counts; its value is then read by reflection instead of
                // a cast.
                if (attribute.GetType().Name == typeof(TestegatorTypeAttribute).Name)
                {
                    // The dummy instance only gives the lambda a target; the resulting method name
                    // is looked up on the found attribute's own type.
                    var testegatorTypeAttribute = new TestegatorTypeAttribute(TestegatorTestType.Integration);
                    var methodName = ObjectHelper.GetMethodName(() => testegatorTypeAttribute.GetTestegatorTestType());
                    // The result is compared lowercased, so a value of Web becomes "web" and sets
                    // IsWeb; other values set neither flag.
                    var testegatorTestType = attribute.GetType().GetMethod(methodName).Invoke(attribute, null).ToString().ToLower();
                    testInfo.IsIntegration = testegatorTestType == TestegatorTestType.Integration.ToString().ToLower();
                    testInfo.IsWeb = testegatorTestType == TestegatorTestType.Web.ToString().ToLower();
                }
            }

            foreach (var attribute in testAttribute)
            {
                if (attribute is TestCategoryAttribute)
                {
                    // TestCategories is read reflectively and cast to IList<string>.
                    var testCategories = (IList<string>)attribute.GetType().GetProperty("TestCategories").GetValue(attribute, null);
                    foreach (var category in testCategories)
                    {
                        // Matching is case-insensitive, so "Smoke" sets IsSmoke; unknown
                        // categories are ignored.
                        if (category.ToLower() == "smoke") testInfo.IsSmoke = true;
                        if (category.ToLower() == "sanity") testInfo.IsSanity = true;
                        if (category.ToLower() == "stabilization") testInfo.IsStabilization = true;
                        if (category.ToLower() == "reservoir") testInfo.IsReservoir = true;
                        if (category.ToLower() == "tryout") testInfo.IsTryout = true;
                    }
                }

                if (attribute is IgnoreAttribute)
                {
                    testInfo.IsIgnored = true;
                }
            }

            return testInfo;
        }
    }
}
