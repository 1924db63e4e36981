/*
 * Build settings plus the root folder of an HTML site.
 */
namespace RaltaZa.Runners.KnowledgeBase
{
    public interface IKnowledgeBaseCiArgs : IBuildInfo
    {
        string HtmlSiteRoot { get; }
    }
}
