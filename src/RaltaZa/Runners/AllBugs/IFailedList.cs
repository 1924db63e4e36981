/*
 * Read-only pair of a field name and its default value.
 */
namespace RaltaZa.Runners.AllBugs
{
    public interface IFailedList
    {
        string Field { get; }
        string DefualtValue { get; }
    }
}
