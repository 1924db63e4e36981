/*
 * Minifies a JavaScript file in place by reading its text, compressing it and writing the result
 * back to the same path. The file is written only after compression succeeds, so a read or
 * compress failure leaves it unchanged. Script errors are logged with line, column and source
 * line; other errors are logged with the exception. Both are rethrown as RaltaZaFailedException
 * with the message "Minify Error", and the original exception is not attached.
 */
using System;
using ValraLor.Infrastructure.Common.FileSystem;
using RaltaZa.Logging;
using RaltaZa.Runners;
using Yahoo.Yui.Compressor;

namespace RaltaZa.Blocks.Compressor
{
    public class JavascriptFileMinifier : IJavascriptFileMinifier
    {
        private readonly IJavaScriptCompressor m_JavaScriptCompressor;
        private readonly IRaltaZaLogger m_Logger;
        private readonly IFileSystem m_FileSystem;

        public JavascriptFileMinifier(IRaltaZaLogger logger, IJavaScriptCompressor javaScriptCompressor, IFileSystem fileSystem)
        {
            m_Logger = logger;
            m_JavaScriptCompressor = javaScriptCompressor;
            m_FileSystem = fileSystem;
        }

        public void MinifySingleFile(string filePath)
        {
            try
            {
                string stringToCompress = m_FileSystem.ReadAllText(filePath);
                string compressed = m_JavaScriptCompressor.Compress(stringToCompress);
                m_FileSystem.WriteAllText(filePath, compressed, false);
            }
            catch (EcmaScript.NET.EcmaScriptRuntimeException ecmaScriptRuntimeException) 
            {
                m_Logger.ErrorFormat(
                    "JavaScript compressor failed to compress file {0} in line {1} column {2} with error {3} source line {4}", 
                    filePath,
                    ecmaScriptRuntimeException.LineNumber,
                    ecmaScriptRuntimeException.ColumnNumber,
                    ecmaScriptRuntimeException.Message,
                    ecmaScriptRuntimeException.LineSource);

                throw new RaltaZaFailedException("Minify Error");
            }
            catch (Exception ex)
            {
                var message = string.Format("JavaScript compressor failed to compress file {0} due to the following error", filePath);
                m_Logger.Error(message, ex);

                throw new RaltaZaFailedException("Minify Error");
            }
        }
    }
}
