// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: TeamProject (a top-level folder of the server tree).
namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public class TeamProject
    {
        private readonly string m_Name;

        internal TeamProject(string name)
        {
            m_Name = name;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public string ServerItem
        {
            get { return "$/" + m_Name; }
        }
    }
}
