/*
 * Exposes build property values printed as a single string.
 */
namespace RaltaZa.Helpers
{
    public interface IHaveBuildProperties
    {
        string PrintValues();
    }
}
