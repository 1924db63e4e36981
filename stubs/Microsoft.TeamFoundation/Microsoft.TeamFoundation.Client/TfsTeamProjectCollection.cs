// Stand-in for Microsoft.TeamFoundation.Client: TfsTeamProjectCollection. The URL is kept but never contacted; services work on the local state folder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.TeamFoundation.Client
{
    public class TfsTeamProjectCollection : IDisposable
    {
        private readonly Uri m_Uri;
        private readonly Dictionary<Type, object> m_Services = new Dictionary<Type, object>();

        public TfsTeamProjectCollection(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            m_Uri = uri;
        }

        public Uri Uri
        {
            get { return m_Uri; }
        }

        public T GetService<T>()
        {
            return (T)GetService(typeof(T));
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }
            lock (m_Services)
            {
                object service;
                if (!m_Services.TryGetValue(serviceType, out service))
                {
                    service = CreateService(serviceType);
                    m_Services[serviceType] = service;
                }
                return service;
            }
        }

        /// <summary>
        /// Empty: cached services stay, unlike TFS, where disposing releases the connection.
        /// </summary>
        public void Dispose()
        {
        }

        // A service is the class itself, or the class of the interface's assembly that implements it,
        // built with a constructor taking this collection; anything else is unknown (null, as TFS does).
        private object CreateService(Type serviceType)
        {
            var implementation = serviceType;
            if (serviceType.IsInterface || serviceType.IsAbstract)
            {
                implementation = serviceType.Assembly.GetTypes()
                    .FirstOrDefault(t => t.IsClass && !t.IsAbstract && serviceType.IsAssignableFrom(t) && FindConstructor(t) != null);
            }
            if (implementation == null)
            {
                return null;
            }
            var constructor = FindConstructor(implementation);
            return constructor == null ? null : constructor.Invoke(new object[] { this });
        }

        private static ConstructorInfo FindConstructor(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new[] { typeof(TfsTeamProjectCollection) }, null);
        }
    }
}
