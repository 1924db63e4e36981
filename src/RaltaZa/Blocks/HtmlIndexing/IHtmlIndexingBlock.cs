/*
 * IndexDirectory takes a JSON path and a content directory; calls are intercepted by
 * LoggingInterceptor.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.HtmlIndexing
{
    [Intercept("LoggingInterceptor")]
    public interface IHtmlIndexingBlock
    {
        void IndexDirectory(string jsonPath, string contentDirectory);
    }
}
