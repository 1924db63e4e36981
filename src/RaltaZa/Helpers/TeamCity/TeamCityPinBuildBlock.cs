/*
 * Pins a build on the server by sending a bodiless PUT to a build-specific address. The address
 * comes from the pin formatter, and the client is created with the caller's credentials. Any
 * unsuccessful result becomes a RaltaZaFailedException.
 */
using RaltaZa.Helpers.RestApi;
using RaltaZa.Runners;

namespace RaltaZa.Helpers.TeamCity
{
	public class TeamCityPinBuildBlock : ITeamCityPinBuildBlock
	{
		private readonly IPinBuildUrlFormatter m_PinBuildUrlFormatter;
		private readonly IRestClientFactory m_RestClientFactory;
		private readonly IRestClientExecutor m_RestClientExecutor;

		public TeamCityPinBuildBlock(IPinBuildUrlFormatter pinBuildUrlFormatter, IRestClientFactory restClientFactory, IRestClientExecutor restClientExecutor)
		{
			m_PinBuildUrlFormatter = pinBuildUrlFormatter;
			m_RestClientFactory = restClientFactory;
			m_RestClientExecutor = restClientExecutor;
		}

		/// <summary>
		/// The PUT carries a null body, so the request target alone asks for the pin. A failed
		/// response aborts the caller with the server's response text in the message.
		/// </summary>
		public void PinBuild(string username, string password, long buildId)
		{
			var url = m_PinBuildUrlFormatter.CreateUrl(buildId);
			var restClient = m_RestClientFactory.CreateRestClient(url, username, password);
			var pinResult = m_RestClientExecutor.ExecutePutMethod(restClient, null);
			
			if (!pinResult.IsSuccess)
				throw new RaltaZaFailedException("Pin build failed: " + pinResult.ResponseContent);
		}
	}
}
