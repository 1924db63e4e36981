// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: QueryFolder (a folder of the project's Queries tree; children are sub-folders and .wiq files).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public class QueryFolder : QueryItem, IEnumerable<QueryItem>
    {
        private readonly string m_Folder;

        internal QueryFolder(string name, string folder)
            : base(name)
        {
            m_Folder = folder;
        }

        public IEnumerator<QueryItem> GetEnumerator()
        {
            var children = new List<QueryItem>();
            if (Directory.Exists(m_Folder))
            {
                children.AddRange(Directory.GetDirectories(m_Folder).OrderBy(d => d, StringComparer.Ordinal)
                    .Select(d => new QueryFolder(Path.GetFileName(d), d)));
                children.AddRange(Directory.GetFiles(m_Folder, "*.wiq").OrderBy(f => f, StringComparer.Ordinal)
                    .Select(QueryDefinition.Load));
            }
            return children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
