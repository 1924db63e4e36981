/*
 * Replaces find text with replace text in the file at path.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface IReplaceInFile
    {
        void Replace(string path, string find, string replace);
    }
}
