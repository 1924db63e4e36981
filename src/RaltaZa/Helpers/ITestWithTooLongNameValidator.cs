/*
 * Validates test name lengths in the assembly at the given path.
 */
namespace RaltaZa.Helpers
{
    public interface ITestWithTooLongNameValidator
    {
        void Validate(string assemblyPath);
    }
}
