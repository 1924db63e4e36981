/*
 * Run takes a test catalog, test projects, test methods, a category and a results path; calls are
 * intercepted by LoggingInterceptor.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Tests
{
    [Intercept("LoggingInterceptor")]
    public interface ICustomTestsBlock
    {
        void Run(string testCatalog, string[] testProjects, string[] testMethod, string testCategory,
            string testsResultsPath);
    }
}
