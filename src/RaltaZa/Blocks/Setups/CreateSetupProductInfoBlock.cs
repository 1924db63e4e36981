/*
 * Writes ProductInfo.xml into the build's msi root, describing that folder by its size and by two
 * paths taken from the folder info helper. Create fills the template with the size and with
 * MaxFilename and MaxDirectory, made relative to the msi root and XML-escaped, then writes the
 * result through the file abstraction.
 */
using System;
using System.IO;
using System.Xml;
using RaltaZa.Logging;
using RaltaZa.Runners;
using SystemInterface.IO;

namespace RaltaZa.Blocks.Setups
{
    public class CreateSetupProductInfoBlock : ICreateSetupProductInfoBlock
    {
        /// <summary>
        /// Placeholders are {0} size, {1} MaxFilename and {2} MaxDirectory, filled in Create.
        /// Values go in as element text, so they must already be escaped.
        /// </summary>
        private static readonly string InfoFileTemplate = @"<?xml version=""1.0"" encoding=""utf-8"" ?>"
                                                          + Environment.NewLine +
                                                          @"<ProductInfo>" + Environment.NewLine +
                                                          @"  <Size>{0}</Size>" + Environment.NewLine +
                                                          @"  <MaxFilename>{1}</MaxFilename>" + Environment.NewLine +
                                                          @"  <MaxDirectory>{2}</MaxDirectory>" + Environment.NewLine +
                                                          @"</ProductInfo>";
        private readonly IBuildInfo m_BuildInfo;
        private readonly IRaltaZaLogger m_Logger;
        private readonly IFile m_File;
        private readonly IFolderInfoHelper m_FolderInfoHelper;

        public CreateSetupProductInfoBlock(IBuildInfo buildInfo, IRaltaZaLogger logger, IFile file, IFolderInfoHelper folderInfoHelper)
        {
            m_BuildInfo = buildInfo;
            m_Logger = logger;
            m_File = file;
            m_FolderInfoHelper = folderInfoHelper;
        }

        public void Create()
        {
            var outputFilename = Path.Combine(m_BuildInfo.MsiRoot, "ProductInfo.xml");
            var folderInfo = m_FolderInfoHelper.GetFolderInfo(m_BuildInfo.MsiRoot);
            var content = string.Format(InfoFileTemplate, folderInfo.Size,
                                        StringToXml(GetRelativePathToOutputFolder(folderInfo.MaxFilename, outputFilename)),
                                        StringToXml(GetRelativePathToOutputFolder(folderInfo.MaxDirectory, outputFilename)));
            m_File.WriteAllText(outputFilename, content);
            m_Logger.Info("Setup product info was written to '{0}'", outputFilename);
        }

        /// <summary>
        /// The prefix check compares lowercased strings, so it ignores case, but the cut is made on
        /// the original path, which keeps its casing. E.g. output C:\Msi\ProductInfo.xml and path
        /// C:\Msi\App\x.dll give App\x.dll, while a path outside C:\Msi throws
        /// InvalidOperationException.
        /// </summary>
        private static string GetRelativePathToOutputFolder(string path, string outputFilename)
        {
            var solutionRoot = Path.GetDirectoryName(Path.GetFullPath(outputFilename)).ToLower();
            var lower = path.ToLower();
            if (!lower.StartsWith(solutionRoot)) 
                throw new InvalidOperationException("The ProductFolder and the OutputFilename must be under the same root path. Otherwise the 'MaxFilename' and 'MaxDirectory' values are unusable.");
            path = path.Substring(solutionRoot.Length);
            path = path.Trim('\\');
            return path;
        }

        /// <summary>
        /// Escapes text by setting it as an element's InnerText and reading back the InnerXml, e.g.
        /// a&amp;b&lt;c becomes a&amp;amp;b&amp;lt;c.
        /// </summary>
        private static string StringToXml(string input)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<foo/>");
            doc.DocumentElement.InnerText = input;
            return doc.DocumentElement.InnerXml;
        }
    }
}
