// Replacement for Microsoft.Build: the overall result of a build submission.
namespace Microsoft.Build.Execution
{
    public enum BuildResultCode
    {
        Success,
        Failure
    }
}
