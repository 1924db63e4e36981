/*
 * Maps a shortcut string to several products and exposes the whole mapping as a read-only
 * dictionary keyed by shortcut.
 */
using System;
using System.Collections.Generic;
using RaltaZa.Runners.Lazy.Products;

namespace RaltaZa.Runners.Lazy
{
    public interface IMultiProductsShortcutFactory
    {
        ILazyProduct[] GetProductsForShortcut(string shortcut);
        IReadOnlyDictionary<string, ILazyProduct[]> GetDictionary();
    }
}
