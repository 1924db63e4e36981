/*
 * Routes calls to the JS cleanup step through the interceptor registered as LoggingInterceptor.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks
{
    [Intercept("LoggingInterceptor")]
    public interface IJsTrashBlock
    {
        void DeleteUnattachedJsFiles(string rootPath, string solutionName);
    }
}
