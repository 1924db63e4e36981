using RaltaZa.Helpers.TeamCity.Domain;
using TeamCitySharp;
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Helpers.TeamCity
{
	public class TeamCityUserRetriever : ITeamCityUserRetriever
	{
		private readonly ITeamCityConnectionDetails m_TeamCityConnectionDetails;

		public TeamCityUserRetriever(ITeamCityConnectionDetails teamCityConnectionDetails)
		{
			m_TeamCityConnectionDetails = teamCityConnectionDetails;
		}

		public User GetUser(string userName)
		{
			var tcClient = new TeamCityClient(m_TeamCityConnectionDetails.ServerHost, false);
			tcClient.Connect(m_TeamCityConnectionDetails.Username, m_TeamCityConnectionDetails.Password);
			return tcClient.Users.Details(userName);
		}
	}
}
