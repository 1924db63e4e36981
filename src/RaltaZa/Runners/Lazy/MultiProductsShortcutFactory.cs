/*
 * Maps a shortcut string to several lazy product types and builds fresh product instances for them
 * on request through ILazyProductsFactory. The constructor registers the one mapping held here:
 * "qp" to ITorlatoServer and then IPortal, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RaltaZa.Runners.Lazy.Products;

namespace RaltaZa.Runners.Lazy
{
    public class MultiProductsShortcutFactory : IMultiProductsShortcutFactory
    {
        private readonly ILazyProductsFactory m_LazyProductsFactory;
        private readonly Dictionary<string,List<Type>> m_Dictionary = new Dictionary<string, List<Type>>();
        public MultiProductsShortcutFactory(ILazyProductsFactory lazyProductsFactory)
        {
            m_LazyProductsFactory = lazyProductsFactory;
            AddMultiShortcut<ITorlatoServer>("qp");
            AddMultiShortcut<IPortal>("qp");
        }

        /// <summary>
        /// Appends the type to the list for the shortcut, creating the list on first use.
        /// Registering the same type twice under one shortcut adds it twice.
        /// </summary>
        private void AddMultiShortcut<T>(string shortcut) where T : ILazyProduct
        {
            if(!m_Dictionary.ContainsKey(shortcut))
                m_Dictionary[shortcut] = new List<Type>();

            m_Dictionary[shortcut].Add(typeof(T));
        }

        /// <summary>
        /// Each call creates new products in registration order; for "qp" that is the server first,
        /// then the portal. An unknown shortcut returns null rather than an empty array.
        /// </summary>
        public ILazyProduct[] GetProductsForShortcut(string shortcut)
        {
            return
                m_Dictionary.ContainsKey(shortcut)
                    ? m_Dictionary[shortcut].Select(t => m_LazyProductsFactory.CreateProductByType(t)).ToArray()
                    : null;
        }

        /// <summary>
        /// Builds a new dictionary and new product instances on every call, so two calls never
        /// share instances. With the current registration it holds one key, "qp", with two
        /// products.
        /// </summary>
        public IReadOnlyDictionary<string, ILazyProduct[]> GetDictionary()
        {
            var dictionary = new Dictionary<string, ILazyProduct[]>();
            foreach (var kvp in m_Dictionary)
            {
                var products =  kvp.Value;
                var lazyProducts = products.Select(t => m_LazyProductsFactory.CreateProductByType(t));
                dictionary.Add(kvp.Key, lazyProducts.ToArray());
            }
            return dictionary;
        }
    }
}
