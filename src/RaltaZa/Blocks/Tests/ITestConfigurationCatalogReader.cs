/*
 * Reads a test configuration catalog file into an array of configuration entries, behind the
 * logging interceptor.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Tests
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ITestConfigurationCatalogReader
    {
        TestConfigurationCatalogConfiguration[] LoadTestConfigurationCatalog(string filename);
    }
}
