/*
 * Two separate decisions per test class and category: run only tests that have it, or only tests
 * that lack it.
 */
using System;

namespace RaltaZa.Runners.BuildPerClassCopier
{
    public interface IExecuteTestsByCategoryDecider
    {
        bool ShouldRunOnlyWithCategory(Type testClass, string testCategory);
        bool ShouldRunOnlyWithoutCategory(Type testClass, string testCategory);
    }
}
