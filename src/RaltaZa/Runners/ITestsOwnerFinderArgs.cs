/*
 * Build settings plus user credentials and a project id string.
 */
namespace RaltaZa.Runners
{
    public interface ITestsOwnerFinderArgs : IBuildInfo
    {
        string User { get; }
        string Password { get; }
        string ProjectId { get; }
    }
}
