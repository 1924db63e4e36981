/*
 * Fetches FluentTc build details by numeric build id.
 */
using FluentTc.Domain;

namespace RaltaZa.Helpers.TeamCity
{
	public interface ITeamCityBuildRetriever
	{
        IBuild GetBuildDetails(long buildId);
    }
}
