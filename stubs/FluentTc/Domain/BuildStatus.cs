// Stand-in for FluentTc's BuildStatus: TeamCity's build statuses.
namespace FluentTc.Domain
{
    public enum BuildStatus
    {
        Success,
        Failure,
        Error,
        Unknown
    }
}
