// Stand-in for Yahoo.Yui.Compressor's JavaScriptCompressor: minifies with NUglify; a script error becomes
// an EcmaScript.NET.EcmaScriptRuntimeException at the first error's line and column.
using System;
using System.Linq;
using EcmaScript.NET;
using NUglify;

namespace Yahoo.Yui.Compressor
{
    public class JavaScriptCompressor : IJavaScriptCompressor
    {
        public string Compress(string source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            var result = Uglify.Js(source);
            var firstError = result.Errors.FirstOrDefault(error => error.IsError);
            if (firstError != null)
            {
                throw new EcmaScriptRuntimeException(
                    firstError.Message,
                    firstError.StartLine,
                    GetLine(source, firstError.StartLine),
                    firstError.StartColumn);
            }

            return result.Code ?? string.Empty;
        }

        private static string GetLine(string source, int lineNumber)
        {
            var lines = source.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
            return lineNumber >= 1 && lineNumber <= lines.Length ? lines[lineNumber - 1] : string.Empty;
        }
    }
}
