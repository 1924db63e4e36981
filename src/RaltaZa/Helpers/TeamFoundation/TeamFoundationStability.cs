/*
 * String values for work item stability: stable or unstable test.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public struct TeamFoundationStability
    {
        public const string Stable = "Stable";
        public const string Unstable = "UnstableTest";
    }
}
