// Replacement for Microsoft.Build: an evaluated item of a project (its type, its Include as the project file writes it, and as evaluated).
namespace Microsoft.Build.Evaluation
{
    public class ProjectItem
    {
        internal ProjectItem(string itemType, string unevaluatedInclude, string evaluatedInclude)
        {
            ItemType = itemType;
            UnevaluatedInclude = unevaluatedInclude;
            EvaluatedInclude = evaluatedInclude;
        }

        public string ItemType { get; }

        public string UnevaluatedInclude { get; }

        public string EvaluatedInclude { get; }
    }
}
