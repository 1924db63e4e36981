/*
 * Checks files out, either as listed or recursively, and returns an int.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ITeamFoundationCheckout
    {
        int Checkout(string[] files);
        int CheckoutRecursively(params string[] files);
    }
}
