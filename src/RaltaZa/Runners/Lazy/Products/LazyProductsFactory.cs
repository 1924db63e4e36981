/*
 * Holds a fixed list of injected product instances and looks them up by shortcut or by type.
 * Despite the Create names, no new objects are built; the same instance is returned on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RaltaZa.Runners.Lazy.Products
{
    public class LazyProductsFactory : ILazyProductsFactory
    {
        private readonly List<ILazyProduct> m_Products = new List<ILazyProduct>();

        public LazyProductsFactory(ITorlatoServer torlatoServer, IIkota ikota, IZnavot znavot,
            IResourceManager resourceManager, IStudio studio, IRunner runner,
            IDriverBuilder driverBuilder,IExecutionServer executionServer, IQsmq qsmq,
            IMonitor monitor, IPortal portal, IRuntime runtime, IFrost frost, IMainConfigWizard mainConfigWizard, 
            IQsSetup qsSetup, IKnowledgeBase knowledgeBase)
        {
            m_Products.AddRange(
                new ILazyProduct[]
                {
                    torlatoServer, ikota, znavot, resourceManager, studio, runner, runtime,
                    driverBuilder, executionServer, qsmq, monitor, portal, frost, mainConfigWizard,qsSetup, knowledgeBase
                });
        }

        public ILazyProduct CreateProductFromShortcut(string shortcut)
        {
            // SingleOrDefault returns null for an unknown shortcut, which lets Parse fall through
            // to its error. It throws if two products share a shortcut.
            return m_Products.SingleOrDefault(product => product.Shortcut == shortcut);
        }

        public ILazyProduct CreateProductByType(Type type)
        {
            // Matches any product assignable to the given type, so a type implemented by two
            // products makes this throw.
            return m_Products.SingleOrDefault(product => type.IsAssignableFrom(product.GetType()));
        }

        public ILazyProduct[] GetAllProducts()
        {
            return m_Products.ToArray();
        }
    }
}
