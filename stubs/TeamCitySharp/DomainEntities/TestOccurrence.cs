// Stand-in for the TeamCitySharp fork's TestOccurrence: one run of a test in a build.
namespace TeamCitySharp.DomainEntities
{
    public class TestOccurrence
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Status { get; set; }

        public string Details { get; set; }

        public bool NewFailure { get; set; }

        public Test Test { get; set; }
    }
}
