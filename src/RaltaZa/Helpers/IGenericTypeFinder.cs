/*
 * Returns an instance of reference type T; T is covariant, marked out.
 */
namespace RaltaZa.Helpers
{
    public interface IGenericTypeFinder<out T> where T : class
    {
        T GetInstance();
    }
}
