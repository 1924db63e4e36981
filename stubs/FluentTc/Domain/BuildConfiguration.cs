// Stand-in for FluentTc's BuildConfiguration: a TeamCity build configuration (buildType).
using Newtonsoft.Json;

namespace FluentTc.Domain
{
    public class BuildConfiguration
    {
        public string Id { get; set; }

        public string ProjectId { get; set; }

        [JsonProperty("snapshot-dependencies")]
        public SnapshotDependencies SnapshotDependencies { get; set; }
    }
}
