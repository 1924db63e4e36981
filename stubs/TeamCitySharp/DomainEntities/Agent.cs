// Stand-in for TeamCitySharp's Agent: a TeamCity build agent (Id kept as text, as TeamCitySharp does).
namespace TeamCitySharp.DomainEntities
{
    public class Agent
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
