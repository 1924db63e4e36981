/*
 * Build settings plus a build configuration id, a project id and an agent name.
 */
namespace RaltaZa.Runners.TriggerBuild
{
    public interface ITriggerBuildArgs : IBuildInfo
    {
        string BuildConfigId { get; }
        string ProjectId { get; }
        string AgentName { get; }
    }
}
