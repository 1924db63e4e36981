/*
 * Message levels ordered by severity, which ParallelBuildConsoleLogger prints in DarkGray, Gray,
 * Yellow and Red.
 */
namespace RaltaZa.Blocks.ParallelBuild.Logging
{
    public enum BuildMessageLevel
    {
        Low = 0,
        Normal = 1,
        Warning = 2,
        Error = 3
    }
}
