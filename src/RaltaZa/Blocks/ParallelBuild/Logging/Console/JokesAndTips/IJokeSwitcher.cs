/*
 * GetCurrentJoke returns one joke string.
 */
namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.JokesAndTips
{
    public interface IJokeSwitcher
    {
        string GetCurrentJoke();
    }
}
