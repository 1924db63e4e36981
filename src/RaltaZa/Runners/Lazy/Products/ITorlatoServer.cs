/*
 * Lazy product marker; it adds nothing to ILazyProduct.
 */
namespace RaltaZa.Runners.Lazy.Products
{
    public interface ITorlatoServer : ILazyProduct
    {
    }
}
