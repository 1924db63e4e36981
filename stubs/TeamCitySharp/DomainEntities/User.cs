// Stand-in for TeamCitySharp's User: a TeamCity user.
namespace TeamCitySharp.DomainEntities
{
    public class User
    {
        public string Username { get; set; }

        public string Name { get; set; }
    }
}
