// Stand-in for TeamCitySharp's Users: GET /app/rest/users/username:....
using TeamCitySharp.Connection;
using TeamCitySharp.DomainEntities;

namespace TeamCitySharp.ActionTypes
{
    internal class Users : IUsers
    {
        private readonly TeamCityCaller m_Caller;

        public Users(TeamCityCaller caller)
        {
            m_Caller = caller;
        }

        public User Details(string userName)
        {
            return m_Caller.Get<User>("/app/rest/users/" + TeamCityCaller.Escape(TeamCityCaller.Dimension("username", userName)));
        }
    }
}
