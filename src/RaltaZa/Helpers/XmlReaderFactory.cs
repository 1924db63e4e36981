/*
 * Wraps XmlReader.Create behind an interface so that a different reader source can be injected
 * where the interface is used.
 */
using System.Xml;

namespace RaltaZa.Helpers
{
	public class XmlReaderFactory : IXmlReaderFactory
	{
		public XmlReader Create(string inputUri)
		{
			return XmlReader.Create(inputUri);
		}
	}
}
