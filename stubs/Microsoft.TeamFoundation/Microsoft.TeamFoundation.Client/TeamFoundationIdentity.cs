// Stand-in for Microsoft.TeamFoundation.Client: Microsoft.TeamFoundation.Framework.Client.TeamFoundationIdentity.
using System;
using System.Collections.Generic;

namespace Microsoft.TeamFoundation.Framework.Client
{
    public class TeamFoundationIdentity
    {
        private readonly string m_UniqueName;
        private readonly string m_DisplayName;
        private readonly Dictionary<string, object> m_Properties;

        internal TeamFoundationIdentity(string uniqueName, string displayName, Dictionary<string, object> properties)
        {
            m_UniqueName = uniqueName;
            m_DisplayName = displayName;
            m_Properties = new Dictionary<string, object>(properties, StringComparer.OrdinalIgnoreCase);
        }

        public string UniqueName
        {
            get { return m_UniqueName; }
        }

        public string DisplayName
        {
            get { return m_DisplayName; }
        }

        public object GetProperty(string name)
        {
            object value;
            if (!m_Properties.TryGetValue(name, out value))
            {
                throw new KeyNotFoundException(string.Format("TFS stand-in: identity '{0}' has no property '{1}'", m_UniqueName, name));
            }
            return value;
        }
    }
}
