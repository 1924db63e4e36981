// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: IdAndName.

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public class IdAndName
    {
        private readonly int m_Id;
        private readonly string m_Name;

        public IdAndName(int id, string name)
        {
            m_Id = id;
            m_Name = name;
        }

        public int Id
        {
            get { return m_Id; }
        }

        public string Name
        {
            get { return m_Name; }
        }
    }
}
