// Stand-in for TeamCitySharp's ITeamCityClient: the entry point with the action groups RaltaZa uses.
using TeamCitySharp.ActionTypes;

namespace TeamCitySharp
{
    public interface ITeamCityClient
    {
        void Connect(string userName, string password);

        IBuilds Builds { get; }

        IBuildConfigs BuildConfigs { get; }

        IProjects Projects { get; }

        IChanges Changes { get; }

        IAgents Agents { get; }

        IUsers Users { get; }

        ITestOccurrences TestOccurrences { get; }

        IInvestigations Investigations { get; }
    }
}
