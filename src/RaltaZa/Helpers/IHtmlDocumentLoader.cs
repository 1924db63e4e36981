/*
 * Loads an HtmlAgilityPack document from a file, with nested-tag and syntax options.
 */
using HtmlAgilityPack;

namespace RaltaZa.Helpers
{
    public interface IHtmlDocumentLoader
    {
         HtmlDocument Load(string filePath, bool fixNestedTags, bool checkSyntax);
    }
}
