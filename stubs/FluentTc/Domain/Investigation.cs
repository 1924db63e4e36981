// Stand-in for FluentTc's Investigation: who investigates a build configuration.
namespace FluentTc.Domain
{
    public class Investigation
    {
        public User Assignee { get; set; }
    }
}
