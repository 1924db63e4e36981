/*
 * Looks up a user's details on the build server by user name. A fresh client is created from the
 * stored connection details on every call.
 */
using RaltaZa.Helpers.TeamCity.Domain;
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Helpers.TeamCity
{
	public class TeamCityUserRetriever : ITeamCityUserRetriever
	{
		private readonly ITeamCityConnectionDetails m_TeamCityConnectionDetails;
		private readonly ITeamCityClientFactory m_TeamCityClientFactory;

		public TeamCityUserRetriever(ITeamCityConnectionDetails teamCityConnectionDetails, ITeamCityClientFactory teamCityClientFactory)
		{
			m_TeamCityConnectionDetails = teamCityConnectionDetails;
			m_TeamCityClientFactory = teamCityClientFactory;
		}

		/// <summary>
		/// The result and any lookup failure come straight from the client's Users.Details call.
		/// </summary>
		public User GetUser(string userName)
		{
			var tcClient = m_TeamCityClientFactory.CreateTeamCityClient(m_TeamCityConnectionDetails);
			return tcClient.Users.Details(userName);
		}
	}
}
