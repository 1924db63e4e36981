/*
 * Result of a test executor run, exposing only whether it failed.
 */
namespace RaltaZa.Blocks.Tests
{
    public interface ITestExecutorResult
    {
        bool IsFailure { get; }
    }
}
