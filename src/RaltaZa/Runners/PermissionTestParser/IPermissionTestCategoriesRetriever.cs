/*
 * Reads test categories for an artifact path into a Json.NET JObject; calls pass through
 * LoggingInterceptor when interception is enabled.
 */
using Autofac.Extras.DynamicProxy2;
using Newtonsoft.Json.Linq;

namespace RaltaZa.Runners.PermissionTestParser
{
    [Intercept("LoggingInterceptor")]
    public interface IPermissionTestCategoriesRetriever
    {
        JObject RetrieveTestCategories(string artifactPermissionPath);
    }
}
