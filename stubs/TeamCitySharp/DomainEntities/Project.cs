// Stand-in for TeamCitySharp's Project: a TeamCity project with its build configurations.
namespace TeamCitySharp.DomainEntities
{
    public class Project
    {
        public string Id { get; set; }

        public BuildTypeWrapper BuildTypes { get; set; }
    }
}
