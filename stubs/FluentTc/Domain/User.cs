// Stand-in for FluentTc's User: a TeamCity user.
namespace FluentTc.Domain
{
    public class User
    {
        public string Username { get; set; }

        public string Name { get; set; }
    }
}
