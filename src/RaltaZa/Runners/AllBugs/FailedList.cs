/*
 * Pair of a field name and its default value. Both are set once in the constructor and are
 * read-only from outside.
 */
namespace RaltaZa.Runners.AllBugs
{
    public class FailedList : IFailedList
    {
        public FailedList(string field, string defualtValue)
        {
            Field = field;
            DefualtValue = defualtValue;
        }

        public string Field { get; private set; }
        public string DefualtValue { get; private set; }
    }
}
