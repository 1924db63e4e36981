/*
 * Splits a compact argument string into run modes and products. Parse first strips every known
 * mode token out of the string, longest shortcut first. It then reads what remains two characters
 * at a time, trying each pair against the multi-product factory before the single-product factory.
 * Products are gathered in a set, so repeats collapse. An unresolved pair or a leftover single
 * character aborts with a RaltaZaFailedException.
 */
using System.Collections.Generic;
using ValraLor.Infrastructure.Common.Helpers;
using RaltaZa.Runners.Lazy.Products;
using System.Linq;

namespace RaltaZa.Runners.Lazy
{
    public class LazyArgsManager : ILazyArgsManager
    {
        private readonly ILazyProductsFactory m_ProductsFactory;
        private readonly IMultiProductsShortcutFactory m_MultiProductsShortcutFactory;

        public LazyArgsManager(ILazyProductsFactory productsFactory, IMultiProductsShortcutFactory multiProductsShortcutFactory)
        {
            m_ProductsFactory = productsFactory;
            m_MultiProductsShortcutFactory = multiProductsShortcutFactory;
        }

        public void Parse(string args, out ILazyProduct[] products, out LazyMode[] modes)
        {
            var productsHashSet = new HashSet<ILazyProduct>();
            var modesList = new List<LazyMode>();

            // An empty string becomes "?". If no mode shortcut removes it, this single leftover
            // character makes GetNextShortcut throw.
            if (string.IsNullOrEmpty(args))
                args = "?";

            foreach (var mode in GetAllModes())
                HasMode(mode, ref modesList, ref args);

            string shortcut;
            while (GetNextShortcut(ref args, out shortcut))
            {
                // A multi-product shortcut wins over a single product with the same two letters.
                if (AddProductsFromMultiShortcut(shortcut, productsHashSet))
                    continue;

                if (AddProductFromShortcut(shortcut, productsHashSet))
                    continue;

                throw new RaltaZaFailedException("Unknown shortcut: " + shortcut);
            }

            products = productsHashSet.ToArray();
            modes = modesList.ToArray();
        }

        private static LazyMode[] GetAllModes()
        {
            // Longest shortcuts come first, so a longer mode is removed before a shorter shortcut
            // inside it can break it apart. Reverse turns the ascending sort into descending
            // order.
            return LazyModes.All.OrderBy(x => x.Shortcut.Length).Reverse().ToArray();
        }

        private bool AddProductFromShortcut(string shortcut, HashSet<ILazyProduct> products)
        {
            var product = m_ProductsFactory.CreateProductFromShortcut(shortcut);
            if (product == null)
                return false;

            products.Add(product);
            return true;
        }

        private bool AddProductsFromMultiShortcut(string shortcut, HashSet<ILazyProduct> products)
        {
            var multiProducts = m_MultiProductsShortcutFactory.GetProductsForShortcut(shortcut);
            if (multiProducts == null) 
                return false;

            products.AddRange(multiProducts);
            return true;
        }

        /// <summary>
        /// Removes every occurrence of the mode shortcut anywhere in args, not only at the ends,
        /// which is why modes may come before or after products.
        /// </summary>
        private static void HasMode(LazyMode checkMode, ref List<LazyMode> modes, ref string args)
        {
            if (args.Contains(checkMode.Shortcut))
            {
                modes.Add(checkMode);
                args = args.Replace(checkMode.Shortcut, string.Empty);
            }
        }

        /// <summary>
        /// Takes the first two characters each call. For example, "qsrm" yields "qs", then "rm",
        /// then returns false on the empty remainder.
        /// </summary>
        private static bool GetNextShortcut(ref string args, out string shortcut)
        {
            shortcut = null;

            if (args.Length == 0)
                return false;

            if (args.Length == 1)
                throw new RaltaZaFailedException("Unknown argument: " + args);

            shortcut = args.Substring(0, 2);
            args = args.Substring(2);

            return true;
        }
    }
}
