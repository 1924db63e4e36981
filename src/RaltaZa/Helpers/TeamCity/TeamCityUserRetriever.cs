using System;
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
			var serverUri = new Uri(m_TeamCityConnectionDetails.ServerHost);
			var tcClient = new TeamCityClient(serverUri.Authority + serverUri.AbsolutePath.TrimEnd('/'), serverUri.Scheme == Uri.UriSchemeHttps);
			tcClient.Connect(m_TeamCityConnectionDetails.Username, m_TeamCityConnectionDetails.Password);
			return tcClient.Users.Details(userName);
		}
	}
}
