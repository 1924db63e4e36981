// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: AllowedValuesCollection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class AllowedValuesCollection : IEnumerable<string>
    {
        private readonly List<string> m_Values;

        internal AllowedValuesCollection(IEnumerable<string> values)
        {
            m_Values = values.ToList();
        }

        public int Count
        {
            get { return m_Values.Count; }
        }

        public bool Contains(string value)
        {
            return m_Values.Contains(value, StringComparer.OrdinalIgnoreCase);
        }

        public IEnumerator<string> GetEnumerator()
        {
            return m_Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
