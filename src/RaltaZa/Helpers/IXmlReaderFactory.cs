/*
 * Creates an XmlReader over the given input URI.
 */
using System.Xml;

namespace RaltaZa.Helpers
{
    public interface IXmlReaderFactory
    {
        XmlReader Create(string inputUri);
    }
}
