/*
 * Parses an HTML file into an HtmlAgilityPack document, with the caller choosing whether nested
 * tags are fixed and whether syntax is checked.
 */
using HtmlAgilityPack;

namespace RaltaZa.Helpers
{
    public class HtmlDocumentLoader : IHtmlDocumentLoader
    {
        public HtmlDocument Load(string filePath, bool fixNestedTags, bool checkSyntax)
        {
            var htmlDocument = new HtmlDocument { OptionFixNestedTags = fixNestedTags, OptionCheckSyntax = checkSyntax };
            htmlDocument.Load(filePath);
            return htmlDocument;
        }
    }
}
