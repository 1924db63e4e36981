// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: QueryDefinition (a stored .wiq file: <WorkItemQuery><Wiql>...</Wiql></WorkItemQuery>).
using System.IO;
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class QueryDefinition : QueryItem
    {
        private readonly string m_QueryText;

        public QueryDefinition(string name, string queryText)
            : base(name)
        {
            m_QueryText = queryText;
        }

        public string QueryText
        {
            get { return m_QueryText; }
        }

        internal static QueryDefinition Load(string wiqFile)
        {
            var wiql = XDocument.Load(wiqFile).Root.Element("Wiql");
            return new QueryDefinition(Path.GetFileNameWithoutExtension(wiqFile), wiql == null ? string.Empty : wiql.Value.Trim());
        }
    }
}
