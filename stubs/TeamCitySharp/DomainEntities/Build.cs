// Stand-in for TeamCitySharp's Build: a TeamCity build as /app/rest/builds returns it.
using System;
using Newtonsoft.Json;

namespace TeamCitySharp.DomainEntities
{
    public class Build
    {
        public long Id { get; set; }

        public string BuildTypeId { get; set; }

        public string StatusText { get; set; }

        public string Href { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime FinishDate { get; set; }

        [JsonProperty("buildType")]
        public BuildConfig BuildConfig { get; set; }
    }
}
