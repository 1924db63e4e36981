using System;

namespace ValraLor.Infrastructure.Common.Testegator
{
    /// <summary>
    /// Marks a test class with the Testegator test type it belongs to. Inherited by derived test classes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class TestegatorTypeAttribute : Attribute
    {
        private readonly TestegatorTestType m_TestegatorTestType;

        public TestegatorTypeAttribute(TestegatorTestType testegatorTestType)
        {
            m_TestegatorTestType = testegatorTestType;
        }

        public TestegatorTestType GetTestegatorTestType()
        {
            return m_TestegatorTestType;
        }
    }
}
