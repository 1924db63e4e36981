/*
 * Builds a search index from a tree of HTML help pages. IndexDirectory stores the content root,
 * the JSON path and a fresh model list in fields that the private methods share. It then walks
 * every directory recursively and loads each *.htm* file. Each tab pane, or each row div when a
 * page has no tab panes, becomes a title/text/location record. Finally the records, deduplicated
 * by title and text, are serialized to JSON and spliced into the existing file at the JSON path
 * after its "pages": marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using RaltaZa.Helpers;
using RaltaZa.Logging;
using HtmlAgilityPack;
using ValraLor.Infrastructure.Common.FileSystem;

namespace RaltaZa.Blocks.HtmlIndexing
{
	public class HtmlIndexingBlock : IHtmlIndexingBlock
	{
        private const string FileSearchPattern = "*.htm*";

		private List<SearchPageModel> m_PageModels;
		private string m_JsonPath;
		private string m_ContentDirectory;

        private readonly IRaltaZaLogger m_Logger;
        private readonly IFileSystem m_FileSystem;
        private readonly IHtmlDocumentLoader m_HtmlDocumentLoader;

        public HtmlIndexingBlock(IRaltaZaLogger logger, IFileSystem fileSystem, IHtmlDocumentLoader htmlDocumentLoader)
        {
            m_Logger = logger;
            m_FileSystem = fileSystem;
            m_HtmlDocumentLoader = htmlDocumentLoader;
        }

		#region Private Methods

		/// <summary>
		/// A load failure aborts the whole run with the path in the message, while parse errors
		/// only log a warning. Sections are numbered from the count down to 1, and each becomes one
		/// model. A model's loc is the path relative to the content root with forward slashes, plus
		/// any tab anchor. A section that fails to parse is logged and skipped.
		/// </summary>
		private void AddHtmlDocument(string filePath)
		{
			HtmlDocument html;

			try
			{
			    html = m_HtmlDocumentLoader.Load(filePath, true, true);
			    if (html.ParseErrors != null && html.ParseErrors.Any())
			        m_Logger.Warn(filePath);
			}
			catch (Exception ex)
			{
				throw new Exception("Error in file: " + filePath + " " + ex);
			}

			// Skips the separator after the root: with root C:\docs, C:\docs\a\b.html gives
			// a/b.html. A root ending in a backslash already includes the separator.
			var start = m_ContentDirectory.EndsWith(@"\") ? m_ContentDirectory.Length : m_ContentDirectory.Length + 1;
			var relativePath = filePath.Substring(start).Replace(@"\", @"/");

			var id = CountOfFoundTitles(html);

			while (id > 0)
			{
				try
				{
					var parsedHtml = ParseHtml(html, id);
					var model = new SearchPageModel
					{
						title = parsedHtml[0],
						text = parsedHtml[1],
						tags = "",
						loc = relativePath + parsedHtml[2]
					};
					m_PageModels.Add(model);

					id--;
				}
				catch (Exception)
				{
					id--;
					m_Logger.Warn(filePath);
				}
			}
		}

		/// <summary>
		/// Handles a directory's own files before descending into each subdirectory, depth first.
		/// </summary>
		private void AddSubDirectory(string directory)
		{
            foreach (var file in m_FileSystem.GetFiles(directory, FileSearchPattern))
            {
                AddHtmlDocument(file);
            }

			foreach (var subDirectory in m_FileSystem.GetDirectories(directory, "*", false))
			{
				AddSubDirectory(subDirectory);
			}
		}

		/// <summary>
		/// Counts tab-pane divs, and falls back to row divs only when there are none. SelectNodes
		/// returns null when nothing matches, so a page with neither yields 0 and adds no entries.
		/// </summary>
		private static int CountOfFoundTitles(HtmlDocument html)
		{
			var countOfFound = 0; 
			var resultNodes = html.DocumentNode.SelectNodes("//div[contains(@class,'tab-pane')]") ?? html.DocumentNode.SelectNodes("//div[contains(@class,'row')]");
			if (resultNodes == null)
			{
				return countOfFound;
			}
			countOfFound = resultNodes.Count;
			return countOfFound;
		}
		
		//Parse tab Content and Single Content
		private static string[] ParseHtml(HtmlDocument html, int id)
		{
			// Makes the same tab-or-row choice as CountOfFoundTitles, so id indexes the same node
			// set. Tab panes take their title from h3 and get a #tab_ anchor; rows take h2 and get
			// no anchor.
			const string tab = "//div[contains(@class,'tab-pane')]";
			var divNode = html.DocumentNode.SelectNodes(tab);
			string[] result;

			if (divNode != null)
			{
				const string key = "//div[contains(@class,'tab-pane')]";
				const string tit = "//h3";
				const string content = "//p[contains(@class,'NNormal')]";
				const string unique = "//div[contains(@class,'tab-pane')]";
				result = IndexingContent(html, id, key, tit, content, unique);
			}
			else
			{
				const string key = "//div[contains(@class,'row')]";
				const string tit = "//h2";
				const string content = "//p[contains(@class,'NNormal')]";
				const string unique = "";
				result = IndexingContent(html, id, key, tit, content, unique);
			}
			return result;
		}

		/// <summary>
		/// Picks the node counted from the end: counter starts at the node count and drops by one
		/// per node. With three panes, id 3 selects the first and id 1 the last. Text falls back
		/// through several paragraph and media-body selectors. Line breaks become spaces, the three
		/// entities are removed and runs of spaces collapse to one. If no node matches, the result
		/// is an empty array.
		/// </summary>
		private static string[] IndexingContent(HtmlDocument html, int id, string divNode, string titleNode, string contentNode, string tabNode)
		{
			string[] result = new string[0];
		    var collectNodes = html.DocumentNode.SelectNodes(divNode);
		    var counter = html.DocumentNode.SelectNodes(divNode).Count;
			foreach (var node in collectNodes)
		    {
				if (counter == id)
				{
					// A missing title or content node throws here; AddHtmlDocument catches it,
					// logs the file and skips that section.
					var title = node.SelectSingleNode("." + titleNode).InnerText.Replace("\r", " ").Replace("\n", " ");
					var articleContentNode = node.SelectSingleNode("." + contentNode) ?? 
												node.SelectSingleNode(".//p[contains(@class,'NDetails')]") ??
												node.SelectSingleNode(".//p") ??
												node.SelectSingleNode(".//p[contains(@class,'NKeyHeading')]") ??
												node.SelectSingleNode(".//div[contains(@class,'media-body')]");
					
					var text = Regex.Replace(articleContentNode.InnerText.Replace("\r", " ").Replace("\n", " ").Replace("&lt;", "").Replace("&quot;", "").Replace("&gt;", ""), " {2,}", " ").Trim();
					
					// The anchor comes from the pane's id attribute, e.g. id "setup" gives
					// "#tab_setup".
					var uniq = tabNode != "" ? "#tab_" + node.Attributes["id"].Value : "";
					result = new [] { title, text, uniq };

				}
				counter--;
			}
			return result;
		}

		/// <summary>
		/// Keeps the first model for each distinct title and text pair. Identical sections from
		/// different pages collapse into one entry whose loc is the one indexed first.
		/// </summary>
		private static string HtmlSerializer(List<SearchPageModel> listModel)
		{
			var newListModel = listModel.GroupBy(m => new { m.title, m.text })
			                            .Select(g => g.FirstOrDefault())
			                            .ToList();
			var javaScriptSerializer = new JavaScriptSerializer();
			
			return javaScriptSerializer.Serialize(newListModel);
		}

		/// <summary>
		/// The JSON array followed by "};" is inserted right after the "pages": marker. If the
		/// marker is absent, the file is rewritten unchanged.
		/// </summary>
		private void WriteTemplate()
		{
			var jsonText = HtmlSerializer(this.m_PageModels);

			m_FileSystem.Combine(m_JsonPath);
			var singleText = m_FileSystem.ReadAllText(m_JsonPath);
            var newText = singleText.Replace("\"pages\":", "\"pages\":" + jsonText + "};");
            m_FileSystem.WriteAllText(m_JsonPath, newText, false);
		}

		#endregion

		#region Public Methods

		public void IndexDirectory(string jsonPath, string contentDirectory)
		{
			this.m_ContentDirectory = contentDirectory;
			this.m_JsonPath = jsonPath;
			this.m_PageModels = new List<SearchPageModel>();

			AddSubDirectory(this.m_ContentDirectory);

			this.WriteTemplate();
		}

		#endregion

	}

	/// <summary>
	/// One search entry. The lowercase property names become the JSON keys, and tags is set only to
	/// an empty string here.
	/// </summary>
	public class SearchPageModel
	{
		public string title { get; set; }
		public string text { get; set; }
		public string tags { get; set; }
		public string loc { get; set; }

	}

}
