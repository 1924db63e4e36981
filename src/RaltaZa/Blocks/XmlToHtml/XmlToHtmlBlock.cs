/*
 * Renders an XML file into an output file through an XSLT stylesheet, removing any existing output
 * file first.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using ValraLor.Infrastructure.Common.FileSystem;

namespace RaltaZa.Blocks.XmlToHtml
{
    public class XmlToHtmlBlock : IXmlToHtmlBlock
    {
        private readonly IFileSystem m_FileSystem;

        public XmlToHtmlBlock(IFileSystem fileSystem)
        {
            m_FileSystem = fileSystem;
        }

        public void Convert(string xsltPath, string sourceXml, string targetHtml)
        {
            var sourceDocument = new System.Xml.XPath.XPathDocument(sourceXml);
            var myXslTransform = new XslCompiledTransform();
            myXslTransform.Load(xsltPath);

            // The read-only attribute is cleared first so that a read-only target can still be
            // deleted.
            if (m_FileSystem.FileExists(targetHtml))
            {
                m_FileSystem.RemoveFileAttribute(targetHtml, FileAttributes.ReadOnly);
                m_FileSystem.DeleteFile(targetHtml, false);
            }

            // With a null encoding the writer emits UTF-8 and leaves the encoding attribute out of
            // the XML declaration.
            var myWriter = new XmlTextWriter(targetHtml, null);
            
            try
            {
                myXslTransform.Transform(sourceDocument, null, myWriter);
            }
            finally
            {
                // The writer is closed even if the transform throws, so the target file handle is
                // released.
                myWriter.Close();
            }
        }
    }
}
