/*
 * Lazy product marker, not the IRunner that the runner classes implement.
 */
namespace RaltaZa.Runners.Lazy.Products
{
    public interface IRunner : ILazyProduct
    {
    }
}
