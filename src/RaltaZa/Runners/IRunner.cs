/*
 * A runnable unit with a name and a parameterless Execute.
 */
namespace RaltaZa.Runners
{
    public interface IRunner
    {
        void Execute();
        string Name { get; }
    }
}
