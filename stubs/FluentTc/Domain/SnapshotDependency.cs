// Stand-in for FluentTc's SnapshotDependency: one snapshot dependency of a build configuration.
namespace FluentTc.Domain
{
    public class SnapshotDependency
    {
        public string Id { get; set; }
    }
}
