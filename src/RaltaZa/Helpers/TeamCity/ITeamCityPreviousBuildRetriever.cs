/*
 * Lists builds earlier than a given build id; daysBack defaults to -2.
 */
using System.Collections.Generic;
using FluentTc.Domain;

namespace RaltaZa.Helpers.TeamCity
{
    public interface ITeamCityPreviousBuildRetriever
    {
        IList<IBuild> RetrievePreviousBuilds(long buildId, int daysBack = -2);
    }
}
