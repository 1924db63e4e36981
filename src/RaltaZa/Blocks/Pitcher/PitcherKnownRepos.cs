/*
 * Repo name constants "dev" and "setup" for string repo parameters.
 */
namespace RaltaZa.Blocks.Pitcher
{
    public static class PitcherKnownRepos
    {
        public const string Dev = "dev";
        public const string Setup = "setup";
    }
}
