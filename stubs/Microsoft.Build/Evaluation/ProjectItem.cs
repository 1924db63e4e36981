// Replacement for Microsoft.Build: an evaluated item of a project (its type and its Include as the project file writes it).
namespace Microsoft.Build.Evaluation
{
    public class ProjectItem
    {
        internal ProjectItem(string itemType, string unevaluatedInclude)
        {
            ItemType = itemType;
            UnevaluatedInclude = unevaluatedInclude;
        }

        public string ItemType { get; }

        public string UnevaluatedInclude { get; }
    }
}
