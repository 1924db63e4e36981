/*
 * Collects test method strings for the given namespaces from assemblies under a binaries root,
 * behind the logging interceptor.
 */
using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Tests
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ITestsByNamespaceMethodsRetriever
    {
        string[] RetrieveTestMethods(IEnumerable<string> testAssemblies, string binariesRoot, string[] testNamespaces);
    }
}
