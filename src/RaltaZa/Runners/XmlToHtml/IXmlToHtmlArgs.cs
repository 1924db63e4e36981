/*
 * Build settings plus XSLT, source XML and target HTML paths, a settable check-in flag and a
 * version.
 */
namespace RaltaZa.Runners.XmlToHtml
{
    public interface IXmlToHtmlArgs : IBuildInfo
    {
        string XsltPath { get; }
        string SourceXml { get; }
        string TargetHtml { get; }
        bool CheckIn { get; set; }
        string Version { get; }
    }
}
