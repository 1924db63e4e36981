/*
 * Adds a tag to a build without losing the tags it already has. It reads the current tag list as
 * XML, appends one tag element, and writes the whole list back with a PUT on the same client.
 * Either request failing raises RaltaZaFailedException, and the PUT happens only after the read
 * has succeeded.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using RaltaZa.Helpers.RestApi;
using RaltaZa.Runners;

namespace RaltaZa.Helpers.TeamCity
{
	public class TeamCityTagBuildBlock : ITeamCityTagBuildBlock
	{
		private readonly ITagBuildUrlFormatter m_TagBuildUrlFormatter;
		private readonly IRestClientFactory m_RestClientFactory;
		private readonly IRestClientExecutor m_RestClientExecutor;

		public TeamCityTagBuildBlock(ITagBuildUrlFormatter tagBuildUrlFormatter, IRestClientFactory restClientFactory, IRestClientExecutor restClientExecutor)
		{
			m_TagBuildUrlFormatter = tagBuildUrlFormatter;
			m_RestClientFactory = restClientFactory;
			m_RestClientExecutor = restClientExecutor;
		}

		/// <summary>
		/// The same client and URL serve both the GET and the PUT. The request replaces the full
		/// tag set, so the existing tags must be read first.
		/// </summary>
		public void TagBuild(string username, string password, long buildId, string tag)
		{
			var url = m_TagBuildUrlFormatter.CreateUrl(buildId);
			var restClient = m_RestClientFactory.CreateRestClient(url, username, password);
			var existingTags = m_RestClientExecutor.ExecuteGetMethod(restClient);
			
			if (!existingTags.IsSuccess)
				throw new RaltaZaFailedException("Tag build failed: " + existingTags.ResponseContent);
			// The GET response is the starting document: the new tag is appended to it rather than
			// sent alone.
			var partToPostTo = AddTagtoExistingTags(tag, existingTags.ResponseContent);

			var newTagResults = m_RestClientExecutor.ExecutePutMethod(restClient, partToPostTo);

			if (!newTagResults.IsSuccess)
				throw new RaltaZaFailedException("Tag build failed: " + newTagResults.ResponseContent);
		}

		/// <summary>
		/// Parses the response, adds &lt;tag&gt;value&lt;/tag&gt; under the root "tags" element,
		/// and returns the serialized document. Given
		/// &lt;tags&gt;&lt;tag&gt;a&lt;/tag&gt;&lt;/tags&gt; and "b", it returns a document with
		/// tags a and b.
		/// </summary>
		private static string AddTagtoExistingTags(string tag, string responseContent)
		{
			// DTDs are rejected and no resolver is set, so the response cannot pull in external
			// entities. Whitespace is ignored during load.
			var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, IgnoreWhitespace = true };
			using (var stringReader = new StringReader(responseContent))
			using (var xmlReader = XmlReader.Create(stringReader, readerSettings))
			{
				var xml = XDocument.Load(xmlReader);
				var rootElement = xml.Element("tags");
				rootElement.Add(new XElement("tag", tag));

				return xml.ToString();
			}
		}
	}
}
