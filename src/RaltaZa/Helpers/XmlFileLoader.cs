/*
 * Deserializes an XML file into TSchema while validating it against an XSD stream. The factory's
 * reader is wrapped in a schema-validating reader, so content that breaks the schema fails during
 * Deserialize instead of yielding a partial object.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace RaltaZa.Helpers
{
    public class XmlFileLoader : IXmlFileLoader
    {
        private readonly IXmlReaderFactory m_XmlReaderFactory;

        public XmlFileLoader(IXmlReaderFactory xmlReaderFactory)
        {
            m_XmlReaderFactory = xmlReaderFactory;
        }

        public TSchema LoadFromFile<TSchema>(Stream schemaDefinition, string schemaNamespace, string filePath)
            where TSchema : class
        {
            using (var reader = m_XmlReaderFactory.Create(filePath))
            {
                using (var txtReader = new XmlTextReader(schemaDefinition))
                {
                    var settings = new XmlReaderSettings();
                    settings.Schemas.Add(schemaNamespace, txtReader);
                    settings.ValidationType = ValidationType.Schema;

                    var serializer = new XmlSerializer(typeof(TSchema));
                    var result = (TSchema)serializer.Deserialize(XmlReader.Create(reader, settings));

                    // The caller's schema stream is disposed only after deserialization succeeds,
                    // so it cannot be reused afterwards.
                    schemaDefinition.Dispose();

                    return result;
                }
            }
        }
    }
}
