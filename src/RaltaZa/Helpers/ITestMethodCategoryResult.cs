/*
 * Category attributes of a test method by extended name, and whether it exists.
 */
namespace RaltaZa.Helpers
{
    public interface ITestMethodCategoryResult
    {
        string ExtendedTestName { get; }
        string[] Attributes { get; }
        bool Exist { get; }
    }
}
