/*
 * Reads the Testegator test type that applies to a test class Type.
 */
using System;
using ValraLor.Infrastructure.Common.Testegator;

namespace RaltaZa.Blocks.Tests
{
    public interface ITestegatorTypeExtractor
    {
        TestegatorTestType GetTestegatorType(Type testegatorTestClass);
    }
}
