/*
 * Unstable is 0 and Good is 1, so default(BuildKind) is Unstable.
 */
namespace RaltaZa.Runners.GetGood
{
    public enum BuildKind
    {
        Unstable,
        Good
    }
}
