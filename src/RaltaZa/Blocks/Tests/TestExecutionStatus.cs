/*
 * Two-state test status; Failed is 0, so it is the default value.
 */
namespace RaltaZa.Blocks.Tests
{
    public enum TestExecutionStatus
    {
        Failed = 0,
        Success = 1
    }
}
