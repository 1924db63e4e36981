/*
 * Finds every file under a folder and its subfolders that matches a search pattern, and passes
 * each one in turn to IJavascriptFileMinifier.MinifySingleFile. No result is returned, and nothing
 * catches a failure on one file, so it stops the files after it.
 */
using System.IO;
using ValraLor.Infrastructure.Common.FileSystem;

namespace RaltaZa.Blocks.Compressor
{
    public class CompressorBlock : ICompressorBlock
    {
        private readonly IFileSystem m_FileSystem;
        private readonly IJavascriptFileMinifier m_JavascriptFileMinifier;

        public CompressorBlock(IFileSystem fileSystem, IJavascriptFileMinifier javascriptFileMinifier)
        {
            this.m_JavascriptFileMinifier = javascriptFileMinifier;
            this.m_FileSystem = fileSystem;        
        }

        /// <summary>
        /// fileExtension is passed straight to GetFiles as a search pattern, so callers give a
        /// wildcard such as the default "*.js", not a bare extension.
        /// </summary>
        public void MinifyFiles(string folderPath, string fileExtension="*.js")
        {
            var jsFiles = this.m_FileSystem.GetFiles(folderPath, fileExtension, SearchOption.AllDirectories);
            foreach (var jsFile in jsFiles)
            {
                m_JavascriptFileMinifier.MinifySingleFile(jsFile);
            }
        }
    }
}
