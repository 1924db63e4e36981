// Stand-in for TeamCitySharp's TeamCityClient: talks to the TeamCity REST API at the host it is given (name[:port][/path]), over https with useSsl, else http, as TeamCitySharp does.
using TeamCitySharp.ActionTypes;
using TeamCitySharp.Connection;

namespace TeamCitySharp
{
    public class TeamCityClient : ITeamCityClient
    {
        private readonly TeamCityCaller m_Caller;

        /// <summary>
        /// All eight action groups share one caller; TeamCitySharp's client also has others, such
        /// as ServerInformation and VcsRoots.
        /// </summary>
        public TeamCityClient(string hostName, bool useSsl = false)
        {
            m_Caller = new TeamCityCaller((useSsl ? "https://" : "http://") + hostName, useSsl);
            Builds = new Builds(m_Caller);
            BuildConfigs = new BuildConfigs(m_Caller);
            Projects = new Projects(m_Caller);
            Changes = new Changes(m_Caller);
            Agents = new Agents(m_Caller);
            Users = new Users(m_Caller);
            TestOccurrences = new TestOccurrences(m_Caller);
            Investigations = new Investigations(m_Caller);
        }

        public void Connect(string userName, string password)
        {
            m_Caller.Connect(userName, password);
        }

        public IBuilds Builds { get; }

        public IBuildConfigs BuildConfigs { get; }

        public IProjects Projects { get; }

        public IChanges Changes { get; }

        public IAgents Agents { get; }

        public IUsers Users { get; }

        public ITestOccurrences TestOccurrences { get; }

        public IInvestigations Investigations { get; }
    }
}
