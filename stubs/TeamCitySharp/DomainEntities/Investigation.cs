// Stand-in for the TeamCitySharp fork's Investigation: who investigates a problem.
namespace TeamCitySharp.DomainEntities
{
    public class Investigation
    {
        public User Assignee { get; set; }
    }
}
