/*
 * Method name and assembly name parsed from a test name.
 */
namespace RaltaZa.Helpers.TeamCity
{
    public interface IMethodDetails
    {
        string MethodName { get; }
        string AssemblyName { get; }
    }
}
