/*
 * Build settings plus a writable build id, trigger name and screen-resolution skip flag.
 */
namespace RaltaZa.Runners.AgentMaintenance
{
    public interface IAgentMaintenanceArgs : IBuildInfo
    {
        int BuildId { get; set; }
        string TriggeredBy { get; set; }
        bool SkipScreenResolution { get; set; }
    }
}
