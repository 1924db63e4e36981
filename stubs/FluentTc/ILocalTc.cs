// Stand-in for FluentTc's ILocalTc: the running TeamCity build's own properties.
namespace FluentTc
{
    public interface ILocalTc
    {
        long TeamcityBuildId { get; }

        string TeamcityBuildTypeId { get; }

        string AgentName { get; }

        bool IsPersonal { get; }
    }
}
