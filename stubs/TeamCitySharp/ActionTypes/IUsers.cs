// Stand-in for TeamCitySharp's IUsers: user details.
using TeamCitySharp.DomainEntities;

namespace TeamCitySharp.ActionTypes
{
    public interface IUsers
    {
        User Details(string userName);
    }
}
