/*
 * Reads the public [TestMethod] methods of a test class and their [TestCategory] attributes. From
 * these it decides whether the class has tests for a pass that either selects one category or
 * excludes it.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace RaltaZa.Runners.BuildPerClassCopier
{
    public class ExecuteTestsByCategoryDecider : IExecuteTestsByCategoryDecider
    {
        /// <summary>
        /// Returns true as soon as any test method lists the category in any of its TestCategory
        /// attributes. It returns false when none does, including a class with no test methods.
        /// Contains is an exact, case-sensitive match.
        /// </summary>
        public bool ShouldRunOnlyWithCategory(Type testClass, string testCategory)
        {
            var methods = testClass.GetMethods();
            foreach (var method in methods.Where(x => x.GetCustomAttributes<TestMethodAttribute>().Any()))
            {
                var categories = method.GetCustomAttributes<TestCategoryAttribute>();
                foreach (var categoryAttribute in categories)
                {
                    if (categoryAttribute.TestCategories.Contains(testCategory))
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Returns true at the first test method that has no category or lacks this one. For
        /// example, method A marked Stabilization followed by uncategorized method B returns true
        /// at B.
        /// </summary>
        public bool ShouldRunOnlyWithoutCategory(Type testClass, string testCategory)
        {
            var methods = testClass.GetMethods();
            var shouldRun = true;
            
            foreach (var method in methods.Where(x => x.GetCustomAttributes<TestMethodAttribute>().Any()))
            {
                var categories = method.GetCustomAttributes<TestCategoryAttribute>().ToList();

                if (!categories.Any())
                {
                    return true;
                }

                if (categories.Any(categoryAttribute => categoryAttribute.TestCategories.Contains(testCategory)))
                {
                    shouldRun = false;
                }
                else
                {
                    return true;
                }
            }
            
            // Reached only when every test method carried the category, giving false, or when
            // there were no test methods, which returns the initial true.
            return shouldRun;
        }
    }
}
