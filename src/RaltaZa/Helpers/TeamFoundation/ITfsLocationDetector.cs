/*
 * Locates tf and returns the location as a string.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ITfsLocationDetector
    {
        string FindTfLocation();
    }
}
