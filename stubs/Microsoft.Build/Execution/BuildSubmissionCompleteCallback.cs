// Replacement for Microsoft.Build: called when a build submission completes.
namespace Microsoft.Build.Execution
{
    public delegate void BuildSubmissionCompleteCallback(BuildSubmission submission);
}
