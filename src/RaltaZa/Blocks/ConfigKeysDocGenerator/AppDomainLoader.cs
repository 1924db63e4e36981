/*
 * Creates a separate AppDomain whose base directory is the application directory, and creates
 * objects of a requested type inside it. It returns them as proxies. Dispose unloads the domain,
 * which also releases every assembly loaded into it, and it does nothing on a second call.
 */
using System;
using ValraLor.Infrastructure.Common.Helpers;

namespace RaltaZa.Blocks.ConfigKeysDocGenerator
{
    class AppDomainLoader : MarshalByRefObject, IDisposable
    {
        private AppDomain m_AppDomain;

        public AppDomainLoader()
        {
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = PathHelper.GetApplicationDirectory();
            m_AppDomain = AppDomain.CreateDomain("ConfigKeysDocGenerator", AppDomain.CurrentDomain.Evidence, setup);
        }

        public T CreateInstanceAndUnwrap<T>()
        {
            Type type = typeof(T);
            return (T)m_AppDomain.CreateInstanceAndUnwrap(type.Assembly.FullName, type.FullName);
        }

        /// <summary>
        /// Returning null gives this object an unlimited remoting lease, so a proxy to it stays
        /// valid for as long as it is used.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #region [IDisposable]

        public void Dispose()
        {
            if (m_AppDomain != null)
            {
                AppDomain.Unload(m_AppDomain);
                m_AppDomain = null;
            }
        }

        #endregion
       
    }
}
