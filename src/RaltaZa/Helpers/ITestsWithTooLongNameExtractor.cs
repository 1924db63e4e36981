/*
 * Lists the test methods in an assembly whose names count as too long.
 */
using System.Collections.Generic;
using System.Reflection;

namespace RaltaZa.Helpers
{
    public interface ITestsWithTooLongNameExtractor
    {
        IList<MethodInfo> GetTestsWithTooLongNames(string assemblyPath);
    }
}
