/*
 * Carries one result value, a path, in a settable property.
 */
namespace RaltaZa.Blocks.KnowledgeBase
{
    public class KnowledgeBaseOutput
    {
        public string NewCloudShellPath { get; set; }
    }
}
