// Stand-in for Microsoft.TeamFoundation.Client: TfsTeamProjectCollectionFactory (one cached collection per URL).
using System;
using System.Collections.Generic;

namespace Microsoft.TeamFoundation.Client
{
    public static class TfsTeamProjectCollectionFactory
    {
        private static readonly Dictionary<Uri, TfsTeamProjectCollection> m_Collections = new Dictionary<Uri, TfsTeamProjectCollection>();

        public static TfsTeamProjectCollection GetTeamProjectCollection(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            lock (m_Collections)
            {
                TfsTeamProjectCollection collection;
                if (!m_Collections.TryGetValue(uri, out collection))
                {
                    collection = new TfsTeamProjectCollection(uri);
                    m_Collections[uri] = collection;
                }
                return collection;
            }
        }
    }
}
