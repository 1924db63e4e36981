// Stand-in for FluentTc's SnapshotDependencies: the "snapshot-dependency" list of a build configuration.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FluentTc.Domain
{
    public class SnapshotDependencies
    {
        [JsonProperty("snapshot-dependency")]
        public List<SnapshotDependency> SnapshotDependency { get; set; } = new List<SnapshotDependency>();
    }
}
