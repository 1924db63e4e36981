/*
 * Decides, for one Testegator test class Type, whether to include it.
 */
using System;

namespace RaltaZa.Blocks.Tests
{
    public interface ITestClassFilter
    {
        bool ShouldIncludeTestClass(Type testegatorTestClass);
    }
}
