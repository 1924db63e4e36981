/*
 * Gate is 0, Reservoir 1 and Lagoon 2, so the default is Gate.
 */
namespace RaltaZa.Runners.TestsPipeline
{
    public enum ExtractorType
    {
        Gate,
        Reservoir,
        Lagoon
    }
}
