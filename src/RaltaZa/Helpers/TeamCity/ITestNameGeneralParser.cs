/*
 * Parses a test name into method and assembly details.
 */
namespace RaltaZa.Helpers.TeamCity
{
    public interface ITestNameGeneralParser
    {
        IMethodDetails ParseMethod(string testName);
    }
}
