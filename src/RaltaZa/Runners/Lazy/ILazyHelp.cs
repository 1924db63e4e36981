
/*
 * Shows help output; takes and returns nothing.
 */
namespace RaltaZa.Runners.Lazy
{
    public interface ILazyHelp
    {
        void DisplayHelp();
    }
}
