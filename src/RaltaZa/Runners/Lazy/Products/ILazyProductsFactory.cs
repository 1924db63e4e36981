/*
 * Creates products by shortcut or by Type, and lists every product.
 */
using System;

namespace RaltaZa.Runners.Lazy.Products
{
    public interface ILazyProductsFactory
    {
        ILazyProduct CreateProductFromShortcut(string shortcut);
        ILazyProduct[] GetAllProducts();
        ILazyProduct CreateProductByType(Type type);
    }
}
