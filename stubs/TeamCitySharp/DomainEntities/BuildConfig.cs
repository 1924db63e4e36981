// Stand-in for TeamCitySharp's BuildConfig: a TeamCity build configuration (buildType).
namespace TeamCitySharp.DomainEntities
{
    public class BuildConfig
    {
        public string Id { get; set; }

        public string ProjectId { get; set; }

        public string WebUrl { get; set; }

        public Properties Parameters { get; set; }
    }
}
