/*
 * Turns a set of test class types into an array of strings for their test methods.
 */
using System;
using System.Collections.Generic;

namespace RaltaZa.Blocks.Tests
{
    public interface ITestMethodExtractor
    {
        string[] ExtractTestMethodsFromTestClass(IEnumerable<Type> testClassTypes);
    }
}
