using HtmlAgilityPack;

namespace RaltaZa.Helpers
{
    public class HtmlDocumentLoader : IHtmlDocumentLoader
    {
        public HtmlDocument Load(string filePath, bool fixNestedTags, bool checkSyntax)
        {
            var htmlDocument = new HtmlDocument();
            htmlDocument.Load(filePath);
            return htmlDocument;
        }
    }
}
