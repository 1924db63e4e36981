/*
 * MinifyFiles takes a folder and a file pattern that defaults to "*.js"; calls are intercepted.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Compressor
{
    [Intercept("LoggingInterceptor")]
    public interface ICompressorBlock
    {
        void MinifyFiles(string folderPath, string fileExtension = "*.js");
    }
}
