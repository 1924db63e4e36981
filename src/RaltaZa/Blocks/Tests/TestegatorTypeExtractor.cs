/*
 * Finds the test type of a class from its type attribute, searching up the base classes when the
 * class has none.
 */
using System;
using System.Reflection;
using ValraLor.Infrastructure.Common.Testegator;

namespace RaltaZa.Blocks.Tests
{
    public class TestegatorTypeExtractor : ITestegatorTypeExtractor
    {
        /// <summary>
        /// For a class D deriving from B, where only B has the attribute, D gets B's type; passing
        /// the base of object (null) ends the walk with None.
        /// </summary>
        public TestegatorTestType GetTestegatorType(Type testegatorTestClass)
        {
            if (testegatorTestClass == null)
                return TestegatorTestType.None;

            TestegatorTypeAttribute testegatorTypeAttribute = testegatorTestClass.GetCustomAttribute<TestegatorTypeAttribute>();

            return testegatorTypeAttribute != null ?
                testegatorTypeAttribute.GetTestegatorTestType() :
                GetTestegatorType(testegatorTestClass.BaseType);
        }
    }
}
