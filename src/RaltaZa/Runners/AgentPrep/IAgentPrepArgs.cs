/*
 * Build settings plus anti-virus and screen-resolution skip flags; only the latter is settable.
 */
namespace RaltaZa.Runners.AgentPrep
{
    public interface IAgentPrepArgs : IBuildInfo
    {
        bool SkipAntiVirus { get; }
        bool SkipScreenResolution { get; set; }
    }
}
