/*
 * Handles one test name format: CanParse checks whether a name fits, and ParseMethodDetails
 * extracts the details.
 */
namespace RaltaZa.Helpers.TeamCity
{
    public interface ITestNameParser
    {
        IMethodDetails ParseMethodDetails(string methodName);
        bool CanParse(string methodName);
    }
}
