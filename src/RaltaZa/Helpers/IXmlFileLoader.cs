/*
 * Loads an XML file as TSchema, using a schema stream and a namespace.
 */
using System.IO;

namespace RaltaZa.Helpers
{
	public interface IXmlFileLoader
	{
        TSchema LoadFromFile<TSchema>(Stream schemaDefinition, string schemaNamespace, string filePath) where TSchema : class;
	}
}
