// Stand-in for FluentTc's Agent: a TeamCity build agent.
namespace FluentTc.Domain
{
    public class Agent
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
