/*
 * Build settings plus the failing build's id, user credentials and a change number string.
 */
namespace RaltaZa.Runners.BuildRetry
{
    public interface IBuildRetryArgs : IBuildInfo
    {
        long FailingBuildId { get; }
        string User { get; }
        string Password { get; }
        string ChangeNumber { get; }
    }
}
