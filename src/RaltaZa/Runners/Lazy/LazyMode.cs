/*
 * Pairs a command-line shortcut with its help text to describe one option of a lazy session.
 */
namespace RaltaZa.Runners.Lazy
{
    public class LazyMode
    {
        public string Shortcut { get; private set; }
        public string Description { get; private set; }

        public LazyMode(string shortcut, string description)
        {
            Shortcut = shortcut;
            Description = description;
        }
    }
}
