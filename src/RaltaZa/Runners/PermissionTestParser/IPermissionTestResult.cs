/*
 * One permission test outcome; every field, including the pass value and the duration in
 * milliseconds, is a string.
 */
namespace RaltaZa.Runners.PermissionTestParser
{
    public interface IPermissionTestResult
    {
        string CategoryName { get; }
        string UserType { get; }
        string TestPassed { get; }
        string Error { get; }
        string ChangeSetNumber { get; }
        string Duration_ms { get; }
    }
}
