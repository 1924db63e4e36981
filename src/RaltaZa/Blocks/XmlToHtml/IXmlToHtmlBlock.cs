/*
 * Transforms a source XML file into an HTML file, using an XSLT file.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.XmlToHtml
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface IXmlToHtmlBlock
    {
        void Convert(string xsltPath, string sourceXml, string targetHtml);
    }
}
